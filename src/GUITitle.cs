using UnityEngine;

/// <summary>
/// GUI title.
/// </summary>
public class GUITitle : MonoBehaviour {

    private GUIScreenFader											screenFader;
    private GUITapToShoot											tapToShoot;
	private GUITitleExternalLinks									leaderboardLinks;
	/// <summary>
	/// Fixed in Init; every later show or button change checks it, so the links stay hidden for
	/// players who have not passed the kill count.
	/// </summary>
	private bool													leaderboardLinksDisplayed;
	private GUIPleaseWait											pleaseWait;
    private GameObject												titleLogo;
    private GameObject												copyright;

    private bool													waiting					= false;

    private static GUITitle											instance;
    public bool Waiting { get { return waiting; }}
    public static GUITitle Instance { get { return instance; } }

    public void Awake() {
        if ( !instance ) {									instance					= this;					}
    }

    public void Init() {

        tapToShoot														= transform.FindChild( "TapToShoot" ).GetComponent<GUITapToShoot>();
        screenFader														= transform.FindChild( "ScreenFader" ).GetComponent<GUIScreenFader>();
        pleaseWait														= transform.FindChild( "PleaseWait" ).GetComponent<GUIPleaseWait>();
        titleLogo														= transform.FindChild( "TitleLogo" ).gameObject;
        titleLogo.SetActive( false );

        copyright														= transform.FindChild( "Copyright" ).gameObject;
        copyright.SetActive( false );

		// The comparison is strictly greater, so a best score equal to the count keeps the links
		// hidden.
		leaderboardLinksDisplayed = (ShootoutPersistence.Instance.MaxKills > LeanplumVariableManager.Instance.IntroduceResurrectKillCount.Value);
		leaderboardLinks												= transform.FindChild( "ExternalLinks" ).GetComponent<GUITitleExternalLinks>();
		if (!leaderboardLinksDisplayed){
			leaderboardLinks.gameObject.SetActive(false);
		}
    }

    public void HideDisplay() {
        titleLogo.SetActive( false );
        copyright.SetActive( false );
        tapToShoot.gameObject.SetActive( false );
        // The links are hidden regardless of the flag; ShowDisplay brings them back only when they
        // are allowed.
        leaderboardLinks.gameObject.SetActive( false );
    }

    public void ShowDisplay() {
        titleLogo.SetActive( true );
        copyright.SetActive( true );
		if (leaderboardLinksDisplayed){
			leaderboardLinks.gameObject.SetActive( true );
		}
        ShowTapToShoot();
    }

    public void ShowTapToShoot() {
        tapToShoot.Show();
    }

    public void ShowPleaseWait() {
        // Waiting stays true until StopPleaseWait, which the links' login callbacks call on both
        // success and failure.
        waiting															= true;
        pleaseWait.Show();
		if (leaderboardLinksDisplayed){
			leaderboardLinks.DisableButtons();
		}
    }

    public void StopPleaseWait() {
        waiting															= false;
        pleaseWait.Stop();
		if (leaderboardLinksDisplayed){
			leaderboardLinks.EnableButtons();
		}
    }

    public void FadeIn( System.Action onComplete = null ) {
        screenFader.FadeIn( onComplete );
    }

    public void FadeOut( System.Action onComplete = null ) {
        screenFader.FadeOut( onComplete );
    }

    public void FadeIn( float ms, System.Action onComplete = null ) {
        screenFader.FadeIn( ms, onComplete );
    }

    public void FadeOut( float ms, System.Action onComplete = null ) {
        screenFader.FadeOut( ms, onComplete );
    }

}
