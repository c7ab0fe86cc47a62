/*
 * Enables the confirm button only for names that NameInput accepts, greying its icon otherwise,
 * and forwards presses to ConfirmName. The button starts disabled and grey until the first input
 * notification arrives.
 */
using UnityEngine;

/// <summary>
/// GUI name input confirm button.
/// </summary>
public class GUINameInputConfirmButton : MonoBehaviour {

    private UIButton													button;
    private UISprite													icon;

    public void Start() {
        button															= GetComponentInChildren<UIButton>();
        button.isEnabled											= false;

        icon															= transform.FindChild( "Icon" ).GetComponent<UISprite>();
        icon.color													= Color.gray;
    }

    public void NotifyNameInput( string inputValue ) {
        button.isEnabled											= NameInput.Instance.ValidateNameInput( inputValue );
        // The icon color follows the enabled state just assigned, so the two always agree.
        icon.color													= button.isEnabled? Color.white : Color.gray;
    }

    public void OnButtonPress() {
        GUINameInput.Instance.ConfirmName();
    }

}
