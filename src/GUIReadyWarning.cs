/*
 * Shows a pre-round banner and starts play once it finishes. The first call shows the arcade start
 * text. Later calls in non-networked matches, until the introductions are done, show the shield or
 * resurrect introduction when the CPU kill count equals the matching threshold. Any of these
 * special texts sets switchBack, and Cancel or OnShown then restores the get-ready text. OnShown
 * also starts the game, whereas Cancel only hides the banner.
 */
using UnityEngine;

/// <summary>
/// GUI ready warning.
/// </summary>
public class GUIReadyWarning : MonoBehaviour {

    private UITweener[]												tweeners;
    private UILabel														label;

    /// <summary>
    /// first records that the start text has been shown once; introduced ends the introduction
    /// checks; switchBack means the label currently holds a special text that must be reset.
    /// </summary>
    private bool															first					= false;
    private bool															introduced				= false;
    private bool															switchBack				= false;

    public void Start() {

        tweeners													= GetComponentsInChildren<UITweener>();
        label															= GetComponentInChildren<UILabel>();

        gameObject.SetActive( false );

        // Players who cleared the tutorial skip the item introductions entirely.
        if (ShootoutPersistence.Instance.TutorialCleared())
        {
            introduced = true;
        }
    }

    public void Show() {

        // introduce mechanics first 
        if ( !first ) {
            label.text													= TextLoader.GetText( "ARCADE_START" );

            first														= true;
            switchBack													= true;
        }
        else
        {
            // show for shield item
            if (!introduced && !RoundManager.Instance.IsNetworkedMatch())
            {


                // The checks use exact equality, so each introduction appears only on the round
                // where the kill count hits its value. Once kills pass the resurrect count,
                // introduced is set and these checks stop.
                if (PlayerMananger.Instance.CpuKills == RoundManager.Instance.KILL_COUNT_INTRODUCE_SHIELD)
                {
                    label.text = TextLoader.GetText("INTRO_SHIELD");
                    switchBack = true;
                }
                else if (PlayerMananger.Instance.CpuKills == RoundManager.Instance.KILL_COUNT_INTRODUCE_RESURRECT)
                {
                    label.text = TextLoader.GetText("INTRO_RESURRECT");
                    switchBack = true;
                }
                else if (PlayerMananger.Instance.CpuKills > RoundManager.Instance.KILL_COUNT_INTRODUCE_RESURRECT)
                {
                    introduced = true;
                }
            }
        }

        gameObject.SetActive( true );

        for ( var i = 0; i < tweeners.Length; i++ ) {
            tweeners[i].ResetToBeginning();
            tweeners[i].PlayForward();
        }
    }

    public void Cancel() {
        // in case the user skips the warning display
        for (var i = 0; i < tweeners.Length; i++ ) {
            tweeners[i].ResetToBeginning();
            // Tweeners are rewound and disabled rather than played, so the banner disappears at
            // once.
            tweeners[i].enabled                             = false;
        }

        gameObject.SetActive( false );

        if ( switchBack ) {
            label.text													= TextLoader.GetText( "GET_READY" );
            switchBack													= false;
        }
    }

    public void OnShown() {
        gameObject.SetActive( false );

        GameManager.Instance.Play();

        if ( switchBack ) {
            label.text													= TextLoader.GetText( "GET_READY" );
            switchBack													= false;
        }
    }

}
