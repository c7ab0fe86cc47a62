/*
 * Singleton that owns the scene's game state machine. Start pushes remote-tuned constants into the
 * managers, initializes them, waits two frames, then fades in. After the fade it starts ambience,
 * connects to Photon only once the tutorial is cleared, and enters READY_WARNING a second later.
 * Every state change goes through changeState, which logs it. In arcade mode, room membership
 * changes can cancel a network match. PostMatch updates the Elo rating for networked matches, and
 * GameOver saves, sends KPI values and posts to leaderboards.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	
	// Singleton
	private static GameManager instance = null;

	// Enums
	public enum Mode {
		ARCADE,
		VERSUS
	}
	public enum State {
		STARTED,
		READY_WARNING,
		NETWORK_MATCH_INFO,
		PLAYING,
		POST_MATCH,
		PREPARING_NETWORK_MATCH,
		CANCELING_NETWORK_MATCH,
		GAME_OVER
	}
	
	// Private variables
	private State state;
	private bool pendingArcadeChallenger;
	private bool inNetworkMatch;
	private bool clientSentReady;
	private bool tutorialCleared;

	public Mode GAME_MODE;
	public Texture[] STAGE_TEXTURES;
	
	
	
	// Properties
	public bool IsArcadeMode { get { return GAME_MODE == Mode.ARCADE; } }
	public bool IsVersusMode { get { return GAME_MODE == Mode.VERSUS; } }
	public bool PendingArcadeChallenger { get { return pendingArcadeChallenger; } }
	public bool InNetworkMatch { get { return inNetworkMatch; } }
	public bool TutorialCleared { get { return tutorialCleared; } set { tutorialCleared = value; } }
	public static GameManager Instance { get { return instance; } }
	
	
	
	// Methods
	
	#region Main
	
	public void Awake() {
		// Only the first instance becomes Instance; later instances stay alive but are not
		// referenced.
		if(!instance) {
			instance = this;
		}
	}

	public void Start() {
		// Constants are pushed in before any manager's Init is called.
		initLeanplumConstants();
		
		KPIValues.Reset();
		// Starting rating for KPI reporting; GameOver records RatingFinal to pair with it.
		KPIValues.RatingInitial = ShootoutPersistence.Instance.Rating;
		
		PlayerMananger.Instance.Init();
		WallManager.Instance.Init();
		RoundManager.Instance.Init();
		GUIGame.Instance.Init();
		AdManager.Instance.ShowBannerAd();
		
		tutorialCleared = ShootoutPersistence.Instance.TutorialCleared();
		// The random backdrop is used only after the tutorial is cleared.
		if(tutorialCleared) {
			randomizeTimeOfDay();
		}
		
		// Fade-in starts after two frames.
		StartCoroutine(waitForFrame(2));
	}

	private void initLeanplumConstants() {
		PlayerMananger.Instance.InitLeanplumConstants(
			LeanplumVariableManager.Instance.MaxHealth.Value,
			LeanplumVariableManager.Instance.InitialHealth.Value
		);
		
		WallManager.Instance.InitLeanplumConstants(
			LeanplumVariableManager.Instance.WallOpenMin.Value,
			LeanplumVariableManager.Instance.WallOpenMax.Value
		);
		
		CPUReactionLevels.InitLeanplumConstants(
			LeanplumVariableManager.Instance.CpuReactionTimes.Value,
			LeanplumVariableManager.Instance.ShieldBlockMin.Value,
			LeanplumVariableManager.Instance.ShieldBlockMax.Value
		);
		
		RoundManager.Instance.InitLeanplumConstants(
			LeanplumVariableManager.Instance.IntroduceShieldKillCount.Value,
			LeanplumVariableManager.Instance.IntroduceResurrectKillCount.Value,
			LeanplumVariableManager.Instance.ShieldProbability.Value,
			LeanplumVariableManager.Instance.ResurrectProbability.Value
		);
		
		RatingLevels.InitLeanplumConstants(
			LeanplumVariableManager.Instance.EloRatingLevels.Value
		);
		
		Elo.InitLeanplumConstants(
			LeanplumVariableManager.Instance.EloK.Value,
			LeanplumVariableManager.Instance.EloD.Value
		);
	}
	
	private void randomizeTimeOfDay() {
		GameObject terrain = GameObject.Find("Terrain");
		// Random.Range with integers excludes the maximum, so the index runs from 0 to Length-1.
		// STAGE_TEXTURES must not be empty.
		terrain.transform.FindChild("Backdrop").renderer.sharedMaterial.mainTexture = STAGE_TEXTURES[Random.Range(0, STAGE_TEXTURES.Length)];
	}
	
	private IEnumerator waitForFrame(int num) {
		int i = 0;
		while(i < num) {
			yield return null;
			i++;
		}
		
		GUIGame.Instance.FadeIn(() => {
			AudioManager.Instance.PlayBgm("Ambience", true, 0.15f);
			
			// The network layer is initialized only after the tutorial has been cleared.
			if(tutorialCleared) {
				PhotonManager.Instance.Init();
			}
			
			GUIGame.Instance.StartHealth();
			StartCoroutine(startIn());
		});
	}
	
	private IEnumerator startIn() {
		yield return new WaitForSeconds(1f);
		
		ReadyWarning();
	}
	
	public void Update() {
		// Play time accumulates with RtDtMs rather than the DtMs used by characters.
		KPIValues.PlayTimeMs += SceneManager.RtDtMs;
	}
	
	public void SetGameSpeed(float speed) {
		SceneManager.Instance.SetSpeed(speed);
		// RoundManager is told after the scene speed changes, so it can pick up the new speed.
		RoundManager.Instance.UpdateSpeed();
	}
	
	private void changeState(State state) {
		ConsoleLogger.Log("[GAME] Game State: " + this.state + " -> " + state);
		this.state = state;
	}
	
	#endregion
	
	#region Arcade
	
	/// <summary>
	/// Acts only in arcade mode. If the room empties while preparing, the challenger warning is
	/// torn down and the match is cancelled. If it empties during a networked round's info, ready
	/// warning or play, the matching overlay is cancelled first. In every arcade case, filled is
	/// stored as pendingArcadeChallenger.
	/// </summary>
	public void NotifyRoomFilled(bool filled) {
		// If not filled, and another player left after GO! was pressed
		if(IsArcadeMode) {
			if(!filled) {
				if(state == State.PREPARING_NETWORK_MATCH) {
					GUIGame.Instance.CancelChallengerWarning();
					GUIGame.Instance.StopPleaseWait();
					GUIGame.Instance.EnableHUD();
					CancelNetworkMatch();
				}
				else if(state == State.PLAYING || state == State.READY_WARNING || state == State.NETWORK_MATCH_INFO) {
					if(RoundManager.Instance.IsNetworkedMatch()) {
						GUIGame.Instance.StopPleaseWait();
						GUIGame.Instance.EnableHUD();
						
						if(state == State.NETWORK_MATCH_INFO) {
							GUIGame.Instance.CancelNetworkPlayerInfo();
						}
						else if(state == State.READY_WARNING) {
							GUIGame.Instance.CancelReadyWarning();
						}
						
						CancelNetworkMatch();
					}
				}
			}
			
			pendingArcadeChallenger = filled;
		}
	}
	
	public void SetInNetworkMatch(bool isIn) {
		inNetworkMatch = isIn;
	}
	
	#endregion
	
	#region Game State Changes
	
	public void ReadyWarning() {
		changeState(State.READY_WARNING);
		GUIGame.Instance.ShowReadyWarning();
	}
	
	public void NetworkMatchInfo() {
		changeState(State.NETWORK_MATCH_INFO);
		GUIGame.Instance.ShowNetworkPlayerInfo(
			ShootoutPersistence.Instance.Nickname,
			ShootoutPersistence.Instance.Rating,
			PhotonManager.Instance.CurrentOpponent.Name,
			PhotonManager.Instance.CurrentOpponent.Rating
		);
	}
	
	public void Play() {
		changeState(State.PLAYING);
		WallManager.Instance.Go();
	}
	
	public void PostMatch(bool networked, bool won) {
		changeState(State.POST_MATCH);
		
		if(networked) {
			// A networked result updates the stored rating against the opponent's rating; offline
			// matches leave it unchanged.
			int newRating = Elo.CalculateNewRating(ShootoutPersistence.Instance.Rating, PhotonManager.Instance.CurrentOpponent.Rating, won);
			ShootoutPersistence.Instance.Rating = newRating;
		}
	}
	
	public void PrepareNetworkMatch() {
		changeState(State.PREPARING_NETWORK_MATCH);
		
		GUIGame.Instance.ShowChallengerWarning();
		
		// Only the master creates the RPC relay. A non-master clears clientSentReady so
		// SendClientReady can send once for this match.
		if(PhotonNetwork.isMasterClient) {
			PhotonManager.Instance.GenerateRPCRelayManager();
		}
		else {
			clientSentReady = false;
		}
	}
	
	public void CancelNetworkMatch() {
		// Restores normal speed and removes the blur if the game was slowed.
		if(SceneManager.GameSpeed != 1) {
			ViewManager.Instance.StopBlur();
			SetGameSpeed(1);
		}
		
		GUIGame.Instance.ShowNetworkedMatchCancel();
		
		if(WallManager.Instance.IsOpen()) {
			WallManager.Instance.DramaticClose(false);
		}
		
		// The state switches to cancelling only after the GUI and wall have been updated.
		changeState(State.CANCELING_NETWORK_MATCH);
		PhotonManager.Instance.CancelNetworkMatch();
	}
	
	public void ProgressFromNetworkMatchCancel() {
		RoundManager.Instance.NextRound();
	}
	
	/// <summary>
	/// The master always returns true. A client sends ClientReady at most once per preparation, and
	/// only while preparing with a relay present; otherwise it returns false, so the caller can try
	/// again.
	/// </summary>
	public bool SendClientReady() {
		if(PhotonNetwork.isMasterClient) {
			return true;
		}
		else {
			if(state == State.PREPARING_NETWORK_MATCH && !PhotonNetwork.isMasterClient && !clientSentReady && PhotonManager.Instance.RpcRelay != null) {
				PhotonManager.Instance.RpcRelay.ClientReady();
				clientSentReady = true;
				return true;
			}
		}
		
		return false;
	}
	
	public void GameOver() {
		changeState(State.GAME_OVER);
		ShootoutPersistence.Instance.Save();
		
		KPIValues.RatingFinal = ShootoutPersistence.Instance.Rating;
		KPIValues.SendPlayResultValues();
		
		if(SocialServiceManager.Instance.IsLoggedIn()) {
			// The kills score is posted only when this session's total reaches the stored maximum;
			// the rating is always posted while logged in.
			if(PlayerMananger.Instance.TotalKills >= ShootoutPersistence.Instance.MaxKills) {
				SocialServiceManager.Instance.PostToLeaderboard(
					LeaderboardType.Kills,
					PlayerMananger.Instance.TotalKills
				);
			}
			
			SocialServiceManager.Instance.PostToLeaderboard(
				LeaderboardType.Rating,
				ShootoutPersistence.Instance.Rating
			);
		}
		
		GUIGame.Instance.ShowGameOver();
	}
	
	#endregion

	#region GUI Callbacks
	
	public void BackToTitle() {
		PhotonManager.Instance.Cleanup();
		
		GUIGame.Instance.FadeOut(() => {
			SceneManager.Instance.LoadScene("TitleScene");
		});
	}
	
	public void PlayAgain() {
		AdManager.Instance.HideBannerAd();
		PhotonManager.Instance.Cleanup();
		
		GUIGame.Instance.FadeOut(() => {
			SceneManager.Instance.LoadScene("ArcadeScene");
		});
	}
	
	#endregion
	
	#region State Queries
	
	/// <summary>
	/// Gameplay updates such as input and reaction timers run only in PLAYING.
	/// </summary>
	public bool IsUpdatable() {
		return state == State.PLAYING;
	}
	
	public bool IsPostMatch() {
		return state == State.POST_MATCH;
	}
	
	public bool IsPreparingNetworkMatch() {
		return state == State.PREPARING_NETWORK_MATCH;
	}
	
	public bool IsCancelingNetworkMatch() {
		return state == State.CANCELING_NETWORK_MATCH;
	}
	
	public bool IsGameOver() {
		return state == State.GAME_OVER;
	}
	
	/// <summary>
	/// True in the ready-warning, match-info, playing and preparing states.
	/// </summary>
	public bool IsNetworkPenalizable() {
		return state == State.READY_WARNING || state == State.NETWORK_MATCH_INFO || state == State.PLAYING || state == State.PREPARING_NETWORK_MATCH;
	}
	
	#endregion
}
