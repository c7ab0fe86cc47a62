/*
 * Backs the leaderboard and review buttons on the game-over panel. Start pairs each child UIButton
 * with the UISprite on its "Icon" child, index by index, so EnableButtons and DisableButtons can
 * toggle a button and tint its icon together. A leaderboard press shows the board, logging in and
 * posting the stored score first when not logged in.
 */
using UnityEngine;

public class GUIGameExternalLinks : MonoBehaviour {
    UIButton[] buttons;
    UISprite[] icons;

    
    public void Start() {
        buttons = GetComponentsInChildren<UIButton>();
        int length = buttons.Length;
        icons = new UISprite[length];
        for(int i = 0; i < length; i++) {
            // Every button found must have a child named Icon with a UISprite. Otherwise this
            // lookup throws, ending Start with the icons array only partly filled.
            icons[i] = buttons[i].transform.FindChild("Icon").GetComponent<UISprite>();
        }
    }

    public void OnPressedKillsLeaderboard() {
        showLeaderboardOrPostScore(LeaderboardType.Kills, ShootoutPersistence.Instance.MaxKills);
    }

    public void OnPressedRatingLeaderboard() {
        showLeaderboardOrPostScore(LeaderboardType.Rating, ShootoutPersistence.Instance.Rating);
    }

    /// <summary>
    /// Only a logged-out press posts the score: the first Login callback posts it. Both
    /// PostToLeaderboard callbacks end the wait and show the board, so it appears whichever one
    /// runs. The second Login callback only ends the wait.
    /// </summary>
    private void showLeaderboardOrPostScore(LeaderboardType type, int score) {
        if(!SocialServiceManager.Instance.IsLoggedIn()) {
            GUIGame.Instance.ShowGameOverPleaseWait();
            SocialServiceManager.Instance.Login(delegate() {
                SocialServiceManager.Instance.PostToLeaderboard(type, score,
                    delegate() {
                        GUIGame.Instance.StopGameOverPleaseWait();
                        SocialServiceManager.Instance.ShowLeaderboard(type);
                    },
                    delegate() {
                        GUIGame.Instance.StopGameOverPleaseWait();
                        SocialServiceManager.Instance.ShowLeaderboard(type);
                    }
                );
            }, delegate() {
                GUIGame.Instance.StopGameOverPleaseWait();
            });
        } else {
            SocialServiceManager.Instance.ShowLeaderboard(type);
        }
    }

    public void OnPressedReview() {
        Application.OpenURL("market://details?id=net.obtebex.sonicbang");
    }
    
    public void EnableButtons() {
        for(int i = 0, max = buttons.Length; i < max; i++) {
            buttons[i].isEnabled = true;
            icons[i].color = Color.white;
        }
    }
    
    public void DisableButtons() {
        for(int i = 0, max = buttons.Length; i < max; i++) {
            buttons[i].isEnabled = false;
            icons[i].color = Color.gray;
        }
    }
}
