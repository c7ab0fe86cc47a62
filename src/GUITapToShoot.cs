/*
 * Prompt that hides itself in Start and, on Show, reactivates and plays its first child tweener
 * forward.
 */
using UnityEngine;

/// <summary>
/// GUI tap to shoot.
/// </summary>
public class GUITapToShoot : MonoBehaviour {

	private UITweener													tweener;

    public void Start() {

        tweener															= GetComponentInChildren<UITweener>();

        gameObject.SetActive( false );
    }
	
	public void Show() {
		gameObject.SetActive( true );
		tweener.PlayForward();
	}
}
