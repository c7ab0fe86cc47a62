/*
 * Shows a network-match-canceled message. When OnShown is called, it hides the message and hands
 * control back to GameManager via ProgressFromNetworkMatchCancel.
 */
using UnityEngine;

public class GUINetworkMatchCancel : MonoBehaviour {
    UITweener tweener;
    UILabel label;
    

	public void Start() {
        tweener = transform.FindChild("Label").GetComponent<UITweener>();
        label = GetComponentInChildren<UILabel>();
        label.text = TextLoader.GetText("NETWORK_MATCH_CANCELED");
        gameObject.SetActive(false);
	}
	
    public void Show() {
        gameObject.SetActive(true);
        tweener.PlayForward();
    }
    
    public void OnShown() {
        // Resetting here lets the next Show play the tween from the start.
        tweener.ResetToBeginning();
        gameObject.SetActive(false);
        GameManager.Instance.ProgressFromNetworkMatchCancel();
    }
}
