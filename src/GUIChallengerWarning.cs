/*
 * Shows a "new challenger" banner and then holds the player until the network match can start.
 * Show hides the HUD and plays the tween, and OnShown shakes the camera; after the shake it sends
 * the client-ready signal. Update retries that signal every frame until it succeeds. Once
 * SetReady(true) has also arrived, MoveOn starts the network match. Cancel and MoveOn both clear
 * all three flags, so the next showing starts fresh.
 */
using UnityEngine;

public class GUIChallengerWarning : MonoBehaviour {
    UITweener tweener;
    UILabel label;

    
    public void Start() {
        tweener = transform.GetComponentInChildren<UITweener>();
        label = GetComponentInChildren<UILabel>();
        label.text = TextLoader.GetText("NEW_CHALLENGER");
        gameObject.SetActive(false);
    }

    bool shownWarning = false;
    bool ready = false;
    bool clientSent = false;
    /// <summary>
    /// Does nothing until OnShown's shake callback sets shownWarning. If ready is already true when
    /// the send first succeeds, MoveOn runs in that same frame.
    /// </summary>
    public void Update() {
        if(shownWarning) {
			if(!clientSent) {
				clientSent = GameManager.Instance.SendClientReady();
				if(!clientSent) {
					return;
				}
			}
			if(ready) {
				MoveOn();
			}
        }
    }
    
    public void Show() {
        GUIGame.Instance.DisableHUD();
        gameObject.SetActive(true);
        tweener.PlayForward();
    }
    public void Cancel() {
        tweener.ResetToBeginning();
        tweener.enabled = false;
        gameObject.SetActive(false);

        ready = false;
        shownWarning = false;
		clientSent = false;
    }
    
    public void MoveOn() {
        GUIGame.Instance.StopPleaseWait();
        tweener.ResetToBeginning();
        gameObject.SetActive(false);

        ready = false;
        shownWarning = false;
		clientSent = false;
		
        PhotonManager.Instance.StartNetworkMatch();
    }
    
    public void SetReady(bool ready) {
        this.ready = ready;
    }
    
    public void OnShown() {
        AudioManager.Instance.PlaySfx("NewChallenger");
        ViewManager.Instance.ShakeCamera(0.4f, 1000, () => {
            GUIGame.Instance.EnableHUD();

			clientSent = GameManager.Instance.SendClientReady();
            shownWarning = true;
            if(clientSent && ready) {
				MoveOn();
			} else if(GameManager.Instance.IsPreparingNetworkMatch()) {
				GUIGame.Instance.ShowPleaseWait();
			}
        });
    }
}
