/*
 * Game-over panel showing total, networked and best kill counts, with a retry button and
 * leaderboard links. Start caches the child objects and hides everything. Show activates the
 * panel, fills the labels from the player manager and persistence, and restarts every child tween
 * from the beginning. The result block, retry button and links stay hidden until OnShown is
 * called.
 */
using UnityEngine;

public class GUIGameOver : MonoBehaviour {
    GameObject result;
    UITweener[] tweeners;
    UILabel gameOverLabel;
    UILabel totalKillsLabel;
    UILabel networkedKillsLabel;
    UILabel bestKillsLabel;
    UIButton retryButton;
    GUIGameExternalLinks leaderboardLinks; 
    
	public void Start() {
        tweeners = GetComponentsInChildren<UITweener>();
        result = transform.FindChild("Result").gameObject;
        gameOverLabel = result.transform.FindChild("GameOverLabel").GetComponent<UILabel>();
        totalKillsLabel = result.transform.FindChild("TotalKillsLabel").GetComponent<UILabel>();
        networkedKillsLabel = result.transform.FindChild("NetworkedKillsLabel").GetComponent<UILabel>();
        bestKillsLabel = result.transform.FindChild("BestKillsLabel").GetComponent<UILabel>();
        retryButton = transform.FindChild("RetryButton").GetComponent<UIButton>();
        retryButton.gameObject.SetActive(false);
        leaderboardLinks = transform.FindChild("ExternalLinks").GetComponent<GUIGameExternalLinks>();
        leaderboardLinks.gameObject.SetActive(false);
        gameObject.SetActive(false);
	}
	
    public void Show() {
        gameObject.SetActive(true);
        retryButton.gameObject.SetActive(false);
        leaderboardLinks.gameObject.SetActive(false);
        gameOverLabel.text = TextLoader.GetText("GAME_OVER");
        // Each localized text is used as a format string, with the count placed into its first
        // argument slot.
        totalKillsLabel.text = string.Format(TextLoader.GetText("GAME_OVER_KILLS"), PlayerMananger.Instance.TotalKills);
        networkedKillsLabel.text = string.Format(TextLoader.GetText("GAME_OVER_NETWORKED_KILLS"), PlayerMananger.Instance.NetworkedKills);
        bestKillsLabel.text = string.Format(TextLoader.GetText("GAME_OVER_BEST_KILLS"), ShootoutPersistence.Instance.MaxKills);
        result.SetActive(false);
        // Resetting before PlayForward makes a later game over replay the intro from the start
        // instead of leaving the tweens at their end.
        for(int i = 0, max = tweeners.Length; i < max; i++) {
            tweeners[i].ResetToBeginning();
            tweeners[i].PlayForward();
        }
    }
    
    public void EnableButtons() {
        retryButton.enabled = true;
        leaderboardLinks.EnableButtons();
    }
    
    /// <summary>
    /// Called through GUIGame while a leaderboard login is pending; EnableButtons reverses it.
    /// </summary>
    public void DisableButtons() {
        retryButton.enabled = false;
        leaderboardLinks.DisableButtons();
    }

    public void OnShown() {
        result.SetActive(true);
        retryButton.gameObject.SetActive(true);
        leaderboardLinks.gameObject.SetActive(true);
    }
    
    public void OnPressedRetry() {
        GameManager.Instance.PlayAgain();
    }
}
