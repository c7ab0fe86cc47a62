/*
 * Central access point for the in-game HUD. Other code reaches the banners, wait indicator,
 * game-over panel, player info, reaction times, health, kill counter, rating and screen fader
 * through GUIGame.Instance. Init must run before any other method, because it looks up each panel
 * by its exact child name and caches it. A renamed child makes FindChild return null, and the
 * following GetComponent call then throws. Most methods forward to one panel, while DisableHUD and
 * EnableHUD switch health, rating and kill counter together around banners and info panels.
 */
using UnityEngine;

public class GUIGame : MonoBehaviour {
    GUIReadyWarning readyWarning;
    GUIChallengerWarning challengerWarning;
    GUIPleaseWait pleaseWait;
    GUINetworkMatchCancel networkMatchCancel;
    GUIGameOver gameOver;
    GUIReactionTime opponentReactionTime;
    GUIReactionTime playerReactionTime;
    GUINetworkPlayerInfo opponentPlayerInfo;
    GUINetworkPlayerInfo playerPlayerInfo;
    GUIRating rating;
    GUIHealth health;
    GUIKillCounter killCounter;
    GUIScreenFader screenFader;

    static GUIGame instance;
    public static GUIGame Instance {
        get { return instance; }
    }

    /// <summary>
    /// The first GUIGame to wake becomes the shared instance. Later ones stay alive, but Instance
    /// keeps pointing at the first.
    /// </summary>
    public void Awake() {
        if (!instance) {
            instance = this;
        }
    }

    public void Init() {
        readyWarning = transform.FindChild("ReadyWarning").GetComponent<GUIReadyWarning>();
        challengerWarning = transform.FindChild("ChallengerWarning").GetComponent<GUIChallengerWarning>();
        pleaseWait = transform.FindChild("PleaseWait").GetComponent<GUIPleaseWait>();
        gameOver = transform.FindChild("GameOver").GetComponent<GUIGameOver>();
        networkMatchCancel = transform.FindChild("NetworkMatchCancel").GetComponent<GUINetworkMatchCancel>();
        opponentReactionTime = transform.FindChild("ReactionTimeOpponent").GetComponent<GUIReactionTime>();
        playerReactionTime = transform.FindChild("ReactionTimePlayer").GetComponent<GUIReactionTime>();
        opponentPlayerInfo = transform.FindChild("NetworkPlayerInfoOpponent").GetComponent<GUINetworkPlayerInfo>();
        playerPlayerInfo = transform.FindChild("NetworkPlayerInfoPlayer").GetComponent<GUINetworkPlayerInfo>();
        health = transform.FindChild("Health").GetComponent<GUIHealth>();
        // Health, kill counter and rating each get an explicit Init call right after their lookup.
        // The other panels cached here get no initialisation call from GUIGame.
        health.Init();
        killCounter = transform.FindChild("KillCounter").GetComponent<GUIKillCounter>();
        killCounter.Init();
        rating = transform.FindChild("Rating").GetComponent<GUIRating>();
        rating.Init();
        screenFader = transform.FindChild("ScreenFader").GetComponent<GUIScreenFader>();
    }

    public void FadeIn(System.Action onComplete = null) {
        screenFader.FadeIn(onComplete);
    }
    
    public void FadeOut(System.Action onComplete = null) {
        screenFader.FadeOut(onComplete);
    }
    
    public void DisableHUD() {
        health.Hide();
        // Checking activeSelf first makes a second DisableHUD in a row a no-op for rating and kill
        // counter. This happens when both network player info panels are shown together, while
        // health.Hide still runs each time.
        if(rating.gameObject.activeSelf) {
            rating.gameObject.SetActive(false);
        }
        if(killCounter.gameObject.activeSelf) {
            killCounter.gameObject.SetActive(false);
        }
    }
    
    public void EnableHUD() {
        health.Show();
        if(!rating.gameObject.activeSelf) {
            rating.gameObject.SetActive(true);
        }
        if(!killCounter.gameObject.activeSelf) {
            killCounter.gameObject.SetActive(true);
        }
    }

    public void ShowReadyWarning() {
        readyWarning.Show();
    }

    public void FakeKillCounter() {
        killCounter.FakeOut();
    }
    
    public void ShowChallengerWarning() {
        challengerWarning.Show();
    }
    
    public void SetChallengerWarningReady(bool ready) {
        challengerWarning.SetReady(ready);
    }
    
    public void CancelChallengerWarning() {
        challengerWarning.Cancel();
    }
    
    public void CancelNetworkPlayerInfo() {
        playerPlayerInfo.Cancel();
        opponentPlayerInfo.Cancel();
    }
    
    public void CancelReadyWarning() {
        readyWarning.Cancel();
    }
    
    public void ShowNetworkedMatchCancel() {
        networkMatchCancel.Show();
    }

    public void ShowPleaseWait() {
        pleaseWait.Show();
    }

    public void StopPleaseWait() {
        pleaseWait.Stop();
    }
    
    public void ShowGameOver() {
        gameOver.Show();
    }
    
    /// <summary>
    /// Used while a leaderboard login is pending: the wait indicator shows and the game-over
    /// buttons are disabled until StopGameOverPleaseWait reverses both.
    /// </summary>
    public void ShowGameOverPleaseWait() {
        pleaseWait.Show();
        gameOver.DisableButtons();
    }
    
    public void StopGameOverPleaseWait() {
        pleaseWait.Stop();
        gameOver.EnableButtons();
    }
    
    /// <summary>
    /// Both panels are shown at once, and each one plays its own sound and disables the HUD. Player
    /// values go to the player panel and opponent values to the opponent panel.
    /// </summary>
    public void ShowNetworkPlayerInfo(string playerName, int playerRating, string opponentName, int opponentRating) {
        playerPlayerInfo.Show(playerName, playerRating);
        opponentPlayerInfo.Show(opponentName, opponentRating);
    }

    public void ShowReactionTime(float ms, bool isPlayer) {
        if(isPlayer) {
            playerReactionTime.Show(ms);
        } else {
            opponentReactionTime.Show(ms);
        }
    }
    
    public void StartHealth() {
        health.StartFlame();
    }
}
