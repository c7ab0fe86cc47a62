/*
 * Screen controller for entering a nickname. Init finds the input field, confirm button and fader
 * among the children, and must run before the other methods. Input events are relayed to the
 * confirm button for validation and edits are normalised. Confirming stores and saves the
 * nickname, then hands control to NameInput for the scene change.
 */
using UnityEngine;

/// <summary>
/// GUI name input.
/// </summary>
public class GUINameInput : MonoBehaviour {

    // workaround to full-width tilde unfavourable conversions
    private const string													FULL_TILDE						= "～"; // converted to: ~
    private const string													WAVE_DASH							= "〜"; // unnoticeable

    private UIInput															nameInput;
    private GUINameInputConfirmButton						confirmButton;
    private GUIScreenFader											screenFader;
    
	private static GUINameInput									instance;

	public static GUINameInput									Instance					{ get { return instance; } }

	public void Awake() {
		// Only the first instance becomes the singleton; later instances leave it unchanged.
		if ( !instance ) {									instance					= this;					}
	}
	
    public void Init() {
        nameInput															= transform.FindChild( "InputField" ).GetComponentInChildren<UIInput>();
        confirmButton													= transform.FindChild( "ConfirmButton" ).GetComponent<GUINameInputConfirmButton>();
        screenFader														= transform.FindChild( "ScreenFader" ).GetComponent<GUIScreenFader>();
    }

    public void NotifyNameInput() {
        confirmButton.NotifyNameInput( nameInput.value );
    }

    public void NotifyNameChange() {
        // Newline sequences are removed first so a multi-line paste collapses to one line, for
        // example "ab" + NewLine + "c" becomes "abc". The dash swap then runs on that result.
        nameInput.value												= nameInput.value.Replace(System.Environment.NewLine, string.Empty);
        nameInput.value												= nameInput.value.Replace( WAVE_DASH, FULL_TILDE );
    }

    public void ConfirmName() {
        // Save follows the assignment so the new nickname is written before the fade-out and scene
        // load begin.
        ShootoutPersistence.Instance.Nickname = nameInput.value;
        ShootoutPersistence.Instance.Save();
        NameInput.Instance.ToTitleScene();
    }

    public void FadeIn( System.Action onComplete = null ) {
        screenFader.FadeIn( onComplete );
    }

    public void FadeOut( System.Action onComplete = null ) {
        screenFader.FadeOut( onComplete );
    }

}
