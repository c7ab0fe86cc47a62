/*
 * Opponent name banner with a show tween and a hide tween. The name text is written only in
 * OnShown. Hide clears it, and OnHidden resets both tweens and deactivates the object.
 */
using UnityEngine;

public class GUIOpponentName : MonoBehaviour {
    UITweener[] tweeners;
    UILabel label;
    string opponentName;

    public void Start() {
        UITweener[] tweeners = transform.FindChild("Sprite").GetComponentsInChildren<UITweener>();
        this.tweeners = new UITweener[2];
        for(int i = 0, max = tweeners.Length; i < max; i++) {
            // Each tween is stored at the slot given by its tweenGroup, so groups must be 0 (show)
            // or 1 (hide); any other group throws.
            this.tweeners[tweeners[i].tweenGroup] = tweeners[i];
        }
        label = GetComponentInChildren<UILabel>();
        gameObject.SetActive(false);
    }

    public void Show(string opponentName) {
        this.opponentName = opponentName;
        gameObject.SetActive(true);
        tweeners[0].PlayForward();
    }

    public void Hide() {
        label.text = opponentName = string.Empty;
        tweeners[1].PlayForward();
    }

    public void OnShown() {
        label.text = opponentName;
    }
    
    public void OnHidden() {
        tweeners[0].ResetToBeginning();
        tweeners[1].ResetToBeginning();
        gameObject.SetActive(false);
    }
}
