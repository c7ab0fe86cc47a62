/*
 * Row of title-screen buttons for leaderboards and a store review page. Start pairs each child
 * button with its Icon sprite by index and hides the row; enabling and disabling then update both
 * arrays together. A leaderboard press logs in first when needed, showing the title's wait
 * indicator until a login callback arrives.
 */
using UnityEngine;

/// <summary>
/// GUI title external links.
/// </summary>
public class GUITitleExternalLinks : MonoBehaviour {

    private UIButton[]												buttons;
    private UISprite[]												icons;
    
    public void Start() {
        buttons															= GetComponentsInChildren<UIButton>();
        var size														= buttons.Length;
        icons															= new UISprite[size];
        
        // icons[i] belongs to buttons[i]; EnableButtons and DisableButtons depend on this pairing.
        for ( var i = 0; i < size; i++ ) {
            icons[i]													= buttons[i].transform.FindChild( "Icon" ).GetComponent<UISprite>();
        }

        gameObject.SetActive( false );
    }

    public void OnPressedKillsLeaderboard() {
		showLeaderboard( LeaderboardType.Kills );
    }

    public void OnPressedRatingLeaderboard() {
		showLeaderboard( LeaderboardType.Rating );
    }

	private void showLeaderboard(LeaderboardType type){
		if ( !SocialServiceManager.Instance.IsLoggedIn() ) {
			GUITitle.Instance.ShowPleaseWait();

			// Both callbacks clear the wait indicator; only the success callback goes on to show
			// the leaderboard.
			SocialServiceManager.Instance.Login( () => {
				GUITitle.Instance.StopPleaseWait();
				SocialServiceManager.Instance.ShowLeaderboard( type );
			},
			() => {
				GUITitle.Instance.StopPleaseWait();
			});
		}
		else {
			SocialServiceManager.Instance.ShowLeaderboard( type );
		}
	}

    public void OnPressedReview() {
        Application.OpenURL( "market://details?id=com.example.shootout" );
    }

    public void EnableButtons() {
        for ( int i = 0, n = buttons.Length; i < n; i++ ) {
            buttons[i].isEnabled									= true;
            icons[i].color											= Color.white;
        }
    }

    public void DisableButtons() {
        for ( int i = 0, n = buttons.Length; i < n; i++ ) {
            buttons[i].isEnabled									= false;
            icons[i].color											= Color.gray;
        }
    }

}
