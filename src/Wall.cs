/*
 * Drives the two wall panels through an endless cycle of waiting closed, sliding open, waiting
 * open, sliding shut and waiting again, each coroutine starting the next. Toggle flips the state
 * and tells RoundManager, which passes it on to characters and any item. Wait times come from a
 * fixed list, a random range from WallManager, or a short random delay.
 */
using UnityEngine;
using System.Collections;

public class Wall : MonoBehaviour {

	// Settings
	public float OPEN_MS;
	public float CLOSE_MS;
	public float DRAMATIC_CLOSE_MS;
	
	// Positions
	private Transform leftTransform;
	private Transform rightTransform;
	
	private Vector3 leftClosedPos;
	private Vector3 rightClosedPos;
	
	private Vector3 leftOpenPos;
	private Vector3 rightOpenPos;


	// Times
	private int openCount;
	private bool usingFixedTimes;
	private int[] fixedTimes;
	private float msElapsed;

	public int OpenCount { get { return openCount; } }
	public float MsElapsed { get { return msElapsed; } }

	// Open status
	private bool isOpen;
	
	public bool IsOpen {
		get {
			return isOpen;
		}
	}
	
	// Find and store required references.
	public void Start () {
		leftTransform = transform.FindChild ("Left");
		rightTransform = transform.FindChild ("Right");
		
		leftClosedPos = leftTransform.position;
		leftOpenPos = new Vector3(4.5f, 0.2f, 0.0f);
		
		rightClosedPos = rightTransform.position;
		rightOpenPos = new Vector3(-4.5f, 0.2f, 0.0f);
	}
	
	// Reset the wall.
	public void Reset () {
		isOpen = false;
		leftTransform.position = leftClosedPos;
		rightTransform.position = rightClosedPos;
	}
	
	// Start the Wall opening/closing coroutine.
	
	public void Go (int[] fixedTimes) {
		openCount = 0;
		
		this.fixedTimes = fixedTimes;
		
		usingFixedTimes = true;
		
		Wait();
	}
	
	public void Go (bool immediate=false) {
		if (usingFixedTimes) {
			fixedTimes = null;
			usingFixedTimes = false;
		}
		
		Wait(immediate);
	}
	
	// Start the Wall waiting coroutine.
	public void Wait (bool immediate=false) {
		float ms = 0.0f;
		
		// Don't want the wall to reopen after losing the game...
		if (isOpen) {
			// While open, this is the total time since opening began, since waitCoroutine starts
			// counting at OPEN_MS.
			ms = 10000.0f;
		} else if (usingFixedTimes) {
			// Fixed times repeat in order: with {1000, 2000} and openCount 3 the index is 1,
			// giving 2000 ms, and openCount becomes 4. The count only grows in this branch.
			int i = openCount%fixedTimes.Length;
			ms = fixedTimes[i];
			
			openCount++;
		} else if (!immediate) {
			// Both bounds are ints, so the integer Random.Range is used and the maximum is
			// excluded; the immediate case below gives 50 to 299 ms.
			ms = Random.Range(WallManager.Instance.MIN_WALL_OPEN_TIME, WallManager.Instance.MAX_WALL_OPEN_TIME);
		} else {
			ms = Random.Range(50, 300);
		}
		
		StartCoroutine(waitCoroutine(ms));
	}
	
	// Change the wall state.
	
	public void Toggle () {
		AudioManager.Instance.PlaySfx("WallMovement", -1.0f, 1.0f);
		if (isOpen) {
			Close();
		} else {
			Open();
		}

		// Called after the flip so listeners get the new state.
		RoundManager.Instance.NotifyWallState(isOpen);
	}
	
	public void Open () {
		isOpen = true;
		
		StartCoroutine(openCoroutine());
	}
	
	public void Close () {
		isOpen = false;
		
		StartCoroutine(closeCoroutine());
	}
	
	public void DramaticClose (bool instantaneous, System.Action onComplete = null) {
		isOpen = false;
		
		StartCoroutine(dramaticCloseCoroutine(instantaneous, onComplete));
	}
	
	// Wait some seconds
	IEnumerator waitCoroutine (float ms) {
		// The time already spent sliding open counts toward the open wait.
		float t = msElapsed = isOpen ? OPEN_MS : 0.0f;
		while (t < ms) {
			if (!GameManager.Instance.IsUpdatable()) {
				yield break;
			}
			
			t += SceneManager.DtMs;
			
			msElapsed = t;
			
			yield return null;
		}
		
		if (!GameManager.Instance.IsUpdatable()) {
			yield break;
		}
		
		msElapsed = ms;
		
		Toggle();
	}
	
	// Performs the wall opening.
	IEnumerator openCoroutine () {
		float t = 0.0f;
		
		float secs = OPEN_MS/1000.0f;
		while (t < 1) {
			// t runs from 0 to 1; with OPEN_MS 500 and a 1/60 s step it grows about 0.033 per
			// frame, about 30 frames.
			t += SceneManager.Dt/secs;
			msElapsed = t * OPEN_MS;
			
			if (!GameManager.Instance.IsUpdatable()) {
				yield break;
			}
			
			leftTransform.position = Vector3.Lerp(leftClosedPos, leftOpenPos, t);
			rightTransform.position = Vector3.Lerp(rightClosedPos, rightOpenPos, t);
		
			yield return null;
		}
		
		leftTransform.position = leftOpenPos;
		rightTransform.position = rightOpenPos;
		
		if (!GameManager.Instance.IsUpdatable()) {
			yield break;
		}

		Wait();
	}
	
	// Performs the wall closing.
	IEnumerator closeCoroutine () {
		float t = 0.0f;
		
		float secs = CLOSE_MS/1000.0f;
		while (t < 1) {
			t += SceneManager.Dt/secs;
			
			if (!GameManager.Instance.IsUpdatable()) {
				yield break;
			}
			
			leftTransform.position = Vector3.Lerp(leftOpenPos, leftClosedPos, t);
			rightTransform.position = Vector3.Lerp(rightOpenPos, rightClosedPos, t);

			yield return null;
		}
		
		leftTransform.position = leftClosedPos;
		rightTransform.position = rightClosedPos;
		
		if (!GameManager.Instance.IsUpdatable()) {
			yield break;
		}
		
		AudioManager.Instance.PlaySfx("WallSlam", -1.0f, 1.0f);
		ViewManager.Instance.ShakeCamera(0.02f, 200, null);
		
		Wait();
	}
	
	// Performs the dramatic wall closing.
	IEnumerator dramaticCloseCoroutine (bool instantaneous, System.Action onComplete) {
		float t = 0.0f;
		
		// An instantaneous close reuses CLOSE_MS. Squaring t starts slow and speeds up: at t 0.5
		// the panels are a quarter of the way shut. There is no updatable check, so onComplete
		// runs even after the game stops updating.
		float secs = instantaneous ? CLOSE_MS/1000.0f : DRAMATIC_CLOSE_MS/1000.0f;
		while (t < 1) {
			t += SceneManager.Dt/secs;
			
			leftTransform.position = Vector3.Lerp(leftOpenPos, leftClosedPos, t*t);
			rightTransform.position = Vector3.Lerp(rightOpenPos, rightClosedPos, t*t);

			yield return null;
		}
		
		leftTransform.position = leftClosedPos;
		rightTransform.position = rightClosedPos;
		
		AudioManager.Instance.PlaySfx("WallSlam", -1.0f, 1.0f);
		ViewManager.Instance.ShakeCamera(0.02f, 200, null);

		if (onComplete != null) {
			onComplete();
		}
	}
}
