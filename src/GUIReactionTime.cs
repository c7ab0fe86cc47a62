/*
 * Pop-up that shows a reaction time. Start hides it; Show activates it, formats the time in
 * seconds and restarts every child tweener; OnShown hides it again.
 */
using UnityEngine;

/// <summary>
/// GUI reaction time.
/// </summary>
public class GUIReactionTime : MonoBehaviour {

    private UITweener[]												tweeners;
    private UILabel														label;

    public void Start() {
        tweeners													= GetComponentsInChildren<UITweener>();
        label															= GetComponentInChildren<UILabel>();
        gameObject.SetActive( false );
    }

    public void Show( float reactionMs ) {

        gameObject.SetActive( true );

        // Milliseconds are divided by 1000 for the format string, so 245 ms is passed as 0.245 and
        // shown at the format's own precision.
        label.text													= string.Format( TextLoader.GetText( "REACTION_TIME_DISPLAY" ), reactionMs / 1000.0f );

        for ( var i = 0; i < tweeners.Length; i++ ) {
            tweeners[i].ResetToBeginning();
            tweeners[i].PlayForward();
        }
    }

    public void OnShown() {
        gameObject.SetActive(false);
    }
}
