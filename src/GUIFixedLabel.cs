/*
 * At Start, sets the UILabel on the same object once to the localized text for TEXT_KEY.
 */
using UnityEngine;

public class GUIFixedLabel : MonoBehaviour {
    public string TEXT_KEY;

    UILabel label;

    public void Start() {
        label = GetComponent<UILabel>();
        label.text = TextLoader.GetText(TEXT_KEY);
    }
}
