/*
 * Slides two child halves, Left and Right, between their starting positions and fixed open
 * positions in coroutines, advancing by SceneManager.Dt each frame. Only a finished opening
 * notifies Title, through OnWallOpened.
 */
using UnityEngine;
using System.Collections;

public class TitleWall : MonoBehaviour 
{
	public float OPEN_MS;
	public float CLOSE_MS;
		
	private Transform leftTransform;
	private Transform rightTransform;
	
  private Vector3 leftClosedPos;
  private Vector3 rightClosedPos;
  private Vector3 leftOpenPos;
  private Vector3 rightOpenPos;

	private bool isOpen;
	public bool IsOpen { get { return isOpen; } }
	
  public void Start()
  {
    leftTransform  = transform.FindChild("Left");
    rightTransform = transform.FindChild("Right");

    leftClosedPos  = leftTransform.position;
    leftOpenPos    = new Vector3(4.5f, 0.2f, 0);

    rightClosedPos = rightTransform.position;
    rightOpenPos   = new Vector3(-4.5f, 0.2f, 0f);
  }
	
  public void Toggle()
  {
    if (isOpen)
      Close();
    else
      Open();
  }

	public void Open()
	{
		// isOpen flips when the move starts, not when it ends, so IsOpen is already true while the
		// halves are still sliding.
		isOpen = true;
		StartCoroutine(openCoroutine());
	}
	
	public void Close()
	{
		isOpen = false;
		StartCoroutine(closeCoroutine());
	}
	
	IEnumerator openCoroutine()
	{
		float t    = 0;	
		float secs = OPEN_MS/1000;

		while (t < 1) 
		{
			// t advances by the frame's share of the duration: with OPEN_MS 500, secs is 0.5 and a
			// Dt of 0.02 adds 0.04, so about 25 frames reach 1.
			t += SceneManager.Dt / secs;
			leftTransform.position  = Vector3.Lerp(leftClosedPos, leftOpenPos, t);
			rightTransform.position = Vector3.Lerp(rightClosedPos, rightOpenPos, t);
			yield return null;
		}
		
		// The loop can end with t past 1, so the halves are snapped to the exact targets.
		leftTransform.position  = leftOpenPos;
		rightTransform.position = rightOpenPos;
    Title.Instance.OnWallOpened();
	}
	
	IEnumerator closeCoroutine()
	{
		float t    = 0;	
		float secs = CLOSE_MS/1000;

		while (t < 1) 
		{
			t += SceneManager.Dt / secs;
			leftTransform.position  = Vector3.Lerp(leftOpenPos, leftClosedPos, t);
			rightTransform.position = Vector3.Lerp(rightOpenPos, rightClosedPos, t);
			yield return null;
		}
		
		leftTransform.position  = leftClosedPos;
		rightTransform.position = rightClosedPos;
	}
} // TitleWall
