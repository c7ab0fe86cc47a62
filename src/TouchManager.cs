/*
 * Turns the first touch into one gesture state per frame, such as press, hold, drag, swipe and
 * their releases, which the read-only properties expose. Update classifies each frame from the
 * touch phase, updateTouch refreshes positions, elapsed time and the objects under the finger, and
 * resetTouch clears that shared data when a touch ends or a new one begins. Distance is judged
 * against a dpi-based threshold and time against SWIPE_THRESHOLD_TIME. Other code reads the single
 * Instance, and TouchedGUI tells whether the finger is over an NGUI collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchManager : MonoBehaviour 
{
  public enum TouchMode 
  {
    TOUCH_MODE_3D,
    TOUCH_MODE_2D
  };
    
  private enum State
  {
    NONE,
    PRESSED,
    PRESS_RELEASED,
    PRE_HOLD_PRESSING,
    HOLDING,
    HOLD_RELEASED,
    DRAGGING,
    DRAG_RELEASED,
    SWIPED,
    POST_SWIPE_DRAGGING,
    SWIPE_RELEASED
  }
    
  public TouchMode TOUCH_MODE;
  /// <summary>
  /// Compared with touchMsElapsed: moving past the distance threshold before this many ms is a
  /// swipe, after it a drag; staying still this long is a hold.
  /// </summary>
  public float SWIPE_THRESHOLD_TIME   = 200; // Amount of time until contacts are considered a hold
  
  private State state;

  private Vector2 position           = Vector2.zero;
  private Vector2 prevPosition       = Vector2.zero;
  private Vector2 initialPosition    = Vector2.zero; // = Position on first contact
  private Vector2 positionDelta      = Vector2.zero;
  private Vector2 totalPositionDelta = Vector2.zero;
  private Vector2 swipeDirection     = Vector2.zero;
  
  /// <summary>
  /// Stored as a Vector2, so the z of the world point is dropped; WorldPosition returns it with a z
  /// of 0.
  /// </summary>
  private Vector2 worldPosition = Vector3.zero;
  
  /// <summary>
  /// Every object hit during the current touch, keyed by instance ID, with the screen position
  /// where it was first hit; cleared when the touch resets.
  /// </summary>
  private Dictionary<int, TouchedObject> touchedObjects = new Dictionary<int,TouchedObject>();
	
	private Camera mainCamera;
  private Camera guiCamera;
	
  private float touchMsElapsed;
  private bool touchDirty;
	private bool hasSwiped;		

	private float MOVE_THRESHOLD_DISTANCE;
	
  public Vector2 Position           { get { return position; } }
  public Vector2 PrevPosition       { get { return prevPosition; } }
  public Vector2 InitialPosition    { get { return initialPosition; } }
  public Vector2 PositionDelta      { get { return positionDelta; } }
  public Vector2 TotalPositionDelta { get { return totalPositionDelta; } }
  public Vector2 SwipeDirection     { get { return swipeDirection; } }
  public Vector3 WorldPosition      { get { return worldPosition; } }
    
  /// <summary>
  /// These read the state set by the latest Update; Pressed is true only on the frame whose touch
  /// phase is Began.
  /// </summary>
  public bool Pressed { get { return state == State.PRESSED; } }
  public bool Holding { get { return state == State.HOLDING; } }
  public bool Dragging { get { return state == State.DRAGGING; } }
  public bool PostSwipeDragging { get { return state == State.POST_SWIPE_DRAGGING; } }
  public bool PreHoldPressing { get { return state == State.PRE_HOLD_PRESSING; } }
  public bool Swiped { get { return state == State.SWIPED; } }
    
  public bool PressReleased { get { return state == State.PRESS_RELEASED; } }
  public bool DragReleased { get { return state == State.HOLD_RELEASED || state == State.DRAG_RELEASED; } }
  public bool Released { get { return state == State.HOLD_RELEASED || state == State.DRAG_RELEASED || state == State.PRESS_RELEASED; } }    
  
  public Dictionary<int, TouchedObject> TouchedObjects { get { return touchedObjects; } }
    
  public class TouchedObject
  {
    public GameObject gameObject;
    public Vector2 touchedPosition;
        
    public TouchedObject(GameObject obj, Vector2 pos)
    {
      gameObject = obj;
      touchedPosition = pos;
    }
  }
    
  private static TouchManager instance = null;
  public static TouchManager Instance { get { return instance; } }
	
  #region Unity Hooks
  
  public void Awake()
  {
    // Only the first instance becomes the singleton; later ones still run but are not reachable
    // through Instance.
    if (!instance)
      instance = this;

		mainCamera = Camera.main;
    
    guiCamera = GameObject.Find("NGUIRoot").GetComponentInChildren<Camera>();
    
		// About 0.15 inch of movement: at 320 dpi the threshold is 48 pixels, and it is 12 pixels
		// when the dpi is reported as 0.
		MOVE_THRESHOLD_DISTANCE = Screen.dpi > 0 ? Screen.dpi * 0.15f : 12f;

    ConsoleLogger.Log("[TOUCH] DPI " + Screen.dpi);
    ConsoleLogger.Log("[TOUCH] Move threshold dist " + MOVE_THRESHOLD_DISTANCE);
  }
  
  public void Update () 
  {		
    // TOUCH START

    if (inputDown())
    {
      // Data left over from an earlier touch is cleared before the new one starts.
      if (touchDirty)
        resetTouch();
      touchDirty = true;
      updateTouch();
            
      state = State.PRESSED;
      onPress();
    }

    // IF DRAGGING OR HOLDING...

    else if (inputDragging())
    {
      // A drag frame with no live touch data is treated as the start of a new touch.
      if (!touchDirty)
      {
        ConsoleLogger.LogWarning("RESET TOUCH ON DRAGGING");
        resetTouch();

        touchDirty = true;
      }
      // totalPositionDelta is the distance from first contact. Past the threshold, a move of 60 px
      // within 150 ms becomes SWIPED once, the same move after 250 ms becomes DRAGGING, and after
      // a swipe the touch stays POST_SWIPE_DRAGGING.
      updateTouch();
            
      // IF MOVED, DRAGGED OR SWIPED...
      
			if (totalPositionDelta.magnitude > MOVE_THRESHOLD_DISTANCE)
      {
				// Swiping action
				
                if (!hasSwiped && touchMsElapsed < SWIPE_THRESHOLD_TIME) 
				{
                    state = State.SWIPED;
                    onSwipe();
					hasSwiped = true;
                }
				
				// Dragging action
				// The user starts dragging => he won't release it < 200 ms = swipe
				
                else if (!hasSwiped)
				{
					state = State.DRAGGING;
					onDrag();				
				}
				else if (hasSwiped)
				{
					state = State.POST_SWIPE_DRAGGING;
				}
      }

      // IF HELD...

      else if (touchMsElapsed >= SWIPE_THRESHOLD_TIME)
      {
        // Once dragging, falling back under the distance threshold keeps DRAGGING instead of
        // becoming a hold.
        if (state != State.DRAGGING)
        {
          state = State.HOLDING;
          onHold();
        }
      }

      else
      {
        state = State.PRE_HOLD_PRESSING;
      }
      
    } // if (touching)

    // IF RELEASED...
		
    else if (inputUp())
    {
      if (!touchDirty)
      {
        ConsoleLogger.LogWarning("RESET TOUCH ON RELEASE");
        resetTouch();

        touchDirty = true;
      }
      updateTouch();
      
      // Moving past the threshold gives DRAG_RELEASED, a short still touch gives PRESS_RELEASED
      // and a long one HOLD_RELEASED; any swipe during the touch overrides these as
      // SWIPE_RELEASED.
      if (!hasSwiped)
      {
        if (totalPositionDelta.magnitude > MOVE_THRESHOLD_DISTANCE)
        {
          state = State.DRAG_RELEASED;
          onDragRelease();
        }
        
        else if (touchMsElapsed < SWIPE_THRESHOLD_TIME)
        {          
          state = State.PRESS_RELEASED;
          onPressRelease();
        }
        
        else
        {          
          state = State.HOLD_RELEASED;
          onHoldRelease();
        }
      }
	  
	  else
	  {
		state = State.SWIPE_RELEASED;
		onSwipeRelease();
	  }
  
    } // if (released)
    else
    {
      // With no touch this frame, the ended touch's data is dropped and the state is NONE.
      if (touchDirty)
        resetTouch();
            
      state = State.NONE;
    }
  }
	
  #endregion  
    
  #region Touched GUI
  
  public bool TouchedGUI()
  {
    if (guiCamera)
    {
      // Casts from the GUI camera through the current screen point, testing only the NGUI layer
      // through the single-bit mask 1 << layer.
      Ray guiRay = guiCamera.ScreenPointToRay(position);

      RaycastHit hit;
      if (Physics.Raycast(guiRay, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("NGUI")))
        return true;
    }
    return false;
  }
  
  #endregion
  
  #region Actions

  private void onPress(){}
  private void onHold(){}
  private void onDrag(){}
  private void onSwipe()
  {
	determineSwipeDirection();
  }
  
  private void onPressRelease(){}
  private void onHoldRelease(){}
  private void onDragRelease(){}
  private void onSwipeRelease(){}
  
  void determineSwipeDirection()
  {
	Vector2 swipeVector = position - initialPosition;
	
	// Unit vector from first contact; it is only reached once movement has passed the threshold,
	// so the length is not zero.
	swipeDirection = swipeVector / swipeVector.magnitude;
  }
  
  #endregion
	
  #region Input Methods
	
  private bool inputDown()
  {
    return (Input.touchCount >= 1 && Input.GetTouch(0).phase == TouchPhase.Began);
  }
    
  private bool inputDragging()
  {		
    return (Input.touchCount >= 1 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary));
  }
  
  private bool inputUp()
  {
    return (Input.touchCount >= 1 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled));
  }
  
  private void updatePositions()
  {
    prevPosition = position;
    position = Input.GetTouch(0).position;
    worldPosition = mainCamera.ScreenToWorldPoint(position);

    // INITIAL
    
    if (inputDown())
      initialPosition = position;
    
    // POSITION DELTAS
    
    else
    {
      // On a new press only initialPosition is set; later frames add each step, so
      // totalPositionDelta tracks position minus initialPosition.
      positionDelta = position - prevPosition;
      totalPositionDelta += positionDelta;
    }
  }
    
  private void clearPositions()
  {
    position = Vector2.zero;
    prevPosition = Vector2.zero;
    initialPosition = Vector2.zero;
    positionDelta = Vector2.zero;
    totalPositionDelta = Vector2.zero;
    swipeDirection = Vector2.zero;
    worldPosition = Vector3.zero;
  }
  
  private void pickUp3DTouchedObject()
  {
	RaycastHit hit = new RaycastHit(); // USED FOR DETERMINING IF AN ITEM IS TOUCHED
    Ray ray = mainCamera.ScreenPointToRay(position);
    if (Physics.Raycast(ray, out hit))
    {
      GameObject obj = hit.transform.gameObject;
      int id = obj.GetInstanceID();

      // An object keeps the position where it was first hit; later hits in the same touch are
      // ignored.
      if (!touchedObjects.ContainsKey(id))
        touchedObjects.Add(id, new TouchedObject(obj, position));
    }
  } // pickUp3DTouchedObject()
  
  private void pickUp2DTouchedObject()
  {
    RaycastHit2D hit = Physics2D.Raycast(worldPosition, Vector2.zero);
    if (hit)
    {
      GameObject obj = hit.transform.gameObject;
      int id = obj.GetInstanceID();

      if (!touchedObjects.ContainsKey(id))
        touchedObjects.Add(id, new TouchedObject(obj, position));
    }
  } // pickUp2DTouchedObject()

  private void resetTouch()
  {
    clearPositions();
    touchedObjects.Clear();
    touchMsElapsed = 0;
	hasSwiped = false;	
    touchDirty = false;
  }
  
  private void updateTouch()
  {
    updatePositions();

    if (TOUCH_MODE == TouchMode.TOUCH_MODE_2D)
      pickUp2DTouchedObject();
    else
      pickUp3DTouchedObject();

    // Touch time grows by SceneManager.RtDtMs on every updated frame, the press frame included.
    touchMsElapsed += SceneManager.RtDtMs;
  }
  
  #endregion
} // TouchManager
