/*
 * Wait indicator that is hidden at Start, activated with its Label tween by Show, and reset and
 * deactivated by Stop.
 */
using UnityEngine;

public class GUIPleaseWait : MonoBehaviour {
    UITweener tweener;

    public void Start() {
        tweener = transform.FindChild("Label").GetComponent<UITweener>();
        gameObject.SetActive(false);
    }
    
    public void Show() {
        gameObject.SetActive(true);
        tweener.PlayForward();
    }
    
    public void Stop() {
        tweener.ResetToBeginning();
        gameObject.SetActive(false);
    }
}
