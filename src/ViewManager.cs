/*
 * Runs two camera effects from Update: a decaying random shake of the main camera's local position
 * and a repeating field-of-view zoom started by StartBlur. Shaking takes precedence and pauses the
 * zoom until it ends, and both restore the values captured in Start.
 */
using System;
using UnityEngine;

public class ViewManager : MonoBehaviour
{
	const float BLUR_DURATION_MS = 400; 
	const float BLUR_WAIT_MS 	 = 1000;
		
  private Camera mainCamera;
	private Transform rootTr;

	// Camera Shake
		
	bool shakingCamera;
	float shakeDurationMs;
	float shakeIntensity;
	float shakeMsElapsed;

  Action onShakeComplete;

	// Blur
		
	bool blurring;
	float blurTScale;
  float blurWaitMs;
	
	// Camera Orientation
		
	Vector3 origCameraPos;
	float origFOV;
		
	private static ViewManager instance = null;
	public static ViewManager Instance { get { return instance; } }
	
  #region Unity Hooks
	
	public void Awake()
	{
		if (!instance)
			instance = this;
	}
	
	public void Start() 
	{
		mainCamera = Camera.main;
		rootTr     = transform;
		
		origCameraPos = mainCamera.transform.localPosition;
		origFOV 	  = mainCamera.fieldOfView;
	}
	
	public void Update() 
	{				
		if (shakingCamera)
		{
      shakeMsElapsed += SceneManager.DtMs;

			// Update progress
			
			float t = shakeMsElapsed/shakeDurationMs;
			// Amplitude falls linearly to zero: ShakeCamera(0.35f, 400) gives 0.2625 at 100 ms and
			// 0.0875 at 300 ms.
			float rt = 1 - t;
			
			// Randomize direction in each axis if it's free to move in that axis
			
			float randX = UnityEngine.Random.Range(-1f, 1f);
			float randY = UnityEngine.Random.Range(-1f, 1f);
			float randZ = UnityEngine.Random.Range(-1f, 1f);
			
			float intensity = shakeIntensity * rt;
			// Each axis is scaled by one minus the root's forward component, so with forward
			// (0,0,1) the camera never moves along z.
			randX = randX * intensity * (1-rootTr.forward.x);
			randY = randY * intensity * (1-rootTr.forward.y);
			randZ = randZ * intensity * (1-rootTr.forward.z);
			
			mainCamera.transform.localPosition = new Vector3(origCameraPos.x + randX, 
													 		 origCameraPos.y + randY, 
													 		 origCameraPos.z + randZ);
			// The final frame snaps back to the stored position before the optional callback runs.
			if (shakeMsElapsed >= shakeDurationMs)
			{
				mainCamera.transform.localPosition = origCameraPos;
			  shakingCamera = false;		

        if (onShakeComplete != null)
          onShakeComplete();
			}
		}
		
		// continual blurring effect
		
		else if (blurring)
		{
			if (blurTScale >= 1)
			{
        blurWaitMs += SceneManager.RtDtMs;
				if (blurWaitMs > BLUR_WAIT_MS)
				{
          blurTScale = 0;
				  mainCamera.fieldOfView = origFOV;
				}
			}
			
			else
			{
        // The FOV narrows by up to 25 degrees along a square-root curve over 400 ms, so a quarter
        // of the time already gives half the zoom; it then holds for 1000 ms before snapping back
        // and repeating.
        blurTScale += SceneManager.RtDtMs / BLUR_DURATION_MS;
				mainCamera.fieldOfView = Mathf.Lerp(origFOV, origFOV-25, Mathf.Sqrt(blurTScale)); 

				// Reset tScale for next blur animation
				
        if (blurTScale >= 1)
				  blurWaitMs = 0;
			}
		}
	}
  #endregion
		
  #region Camera Shake
	
  public void ShakeCamera(float intensity, int ms, Action onComplete = null)
  {
    shakingCamera = true;
    shakeDurationMs = ms;
    shakeIntensity = intensity;
    shakeMsElapsed = 0;

    onShakeComplete = onComplete;
  }
  #endregion
		
  #region Blur
	
  public void StartBlur()
  {
    blurring = true;
    blurWaitMs = 0;
    blurTScale = 0;
  }

  public void StopBlur()
  {
    blurring = false;
    mainCamera.fieldOfView = origFOV;
  }
	
  #endregion
}
