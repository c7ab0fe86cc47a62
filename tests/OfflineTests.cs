/*
 * The single-player jobs, played through the host's scenes: start, nickname, the title duel, CPU
 * rounds, the tutorial, the shield CPU, a health pack round, game over and the saved data.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OfflineTests {
	/// <summary>
	/// Returns the CPUCharacter of the first rival clone found among the three names, or null while
	/// none is in the scene.
	/// </summary>
	static CPUCharacter Cpu() {
		foreach (string name in new[] { "Bandit(Clone)", "Outlaw(Clone)", "Shieldbearer(Clone)" }) {
			if (GameObject.Find(name) != null) {
				return GameObject.Find(name).GetComponent<CPUCharacter>();
			}
		}
		return null;
	}

	// Shoots as soon as the rival can be shot, until the kills reach the count.
	static void WinUntil(int kills) {
		// Each pass waits until the game updates, the wall is open and the rival's IsShootable(0)
		// holds. It then taps once and waits until the game stops updating, which ends that round.
		while (PlayerMananger.Instance.TotalKills < kills) {
			Play.Until(() => GameManager.Instance.IsUpdatable() && WallManager.Instance.IsOpen() && Cpu() != null && Cpu().IsShootable(0));
			Play.Tap();
			Play.Until(() => !GameManager.Instance.IsUpdatable());
		}
	}

	/// <summary>
	/// This reads the saved prefs file for a raw key, type and value line, so it only sees what
	/// PlayerPrefs.Save has written.
	/// </summary>
	static bool Saved(string line) {
		return File.ReadAllText(Engine.PrefsPath).Contains(line);
	}

	[Fact]
	public void FirstStartGoesThroughTheSplashToTheNameInput() {
		Play.Boot();
		Play.Until(() => Engine.Scene == Scenes.NAME_INPUT);
		// With no prefs given, the first start passes the splash, lands on the name input and
		// prints both session-start lines on the way.
		Assert.True(Play.Printed("[fox] start session") && Play.Printed("[leanplum] session started"));
	}

	[Fact]
	public void NameIsCheckedCleanedAndSaved() {
		Play.Boot();
		// The test also waits for the fader to go, so the input and the button can be used.
		Play.Until(() => Engine.Scene == Scenes.NAME_INPUT && GameObject.Find("ScreenFader") == null);
		UIInput input = GameObject.Find("InputField").GetComponent<UIInput>();
		UIButton confirm = GameObject.Find("ConfirmButton").GetComponent<UIButton>();
		// The word list's lines end in CRLF, and both lists end with a line break.
		input.value = "big jerk";
		Assert.False(confirm.isEnabled);
		// The wave dash becomes a fullwidth tilde and the trailing line break is dropped; that
		// name is accepted and saved.
		input.value = "Bob\u301c\n";
		Assert.Equal("Bob\uff5e", input.value);
		Assert.True(confirm.isEnabled);
		Engine.SendMessage(confirm.gameObject, "OnClick");
		Play.Until(() => Engine.Scene == Scenes.TITLE);
		Assert.True(Saved("nickname\tstring\tBob\uff5e"));
	}

	[Fact]
	public void TitleShotFellsTheRivalAndOpensTheArcade() {
		Play.Boot("nickname\tstring\tBob");
		Play.Until(() => Play.Printed("TAP TO SHOOT"));
		// A saved nickname skips the name input. With no maxKills saved, the leaderboard link is
		// absent.
		Assert.Null(GameObject.Find("KillsLeaderboard"));
		Play.Tap();
		Play.Until(() => Engine.Scene == Scenes.ARCADE);
		Assert.True(Play.Printed("(Clone)] Die"));
	}

	[Fact]
	public void TitleShowsLeaderboardLinksOnceTheTutorialIsCleared_AndAnEarlyShotSkipsTheDisplay() {
		Play.Boot("nickname\tstring\tBob", "maxKills\tint\t8");
		Play.Until(() => Play.Printed("TAP TO SHOOT"));
		// With maxKills 8 the link shows. After the restart, a tap before the prompt appears goes
		// straight to the arcade.
		Assert.NotNull(GameObject.Find("KillsLeaderboard"));
		Play.Restart();
		// The fader goes once the wall starts to open.
		Play.Until(() => Engine.Scene == Scenes.TITLE && GameObject.Find("ScreenFader") == null);
		Play.Tap();
		Play.Until(() => Engine.Scene == Scenes.ARCADE);
		Assert.False(Play.Printed("TAP TO SHOOT"));
	}

	[Fact]
	public void FasterShotWinsTheRound() {
		Play.ToArcade();
		Play.Until(() => WallManager.Instance.IsOpen());
		Play.Tap();
		// A second READY_WARNING means the next round has begun, so the first round is scored by
		// then.
		Play.Until(() => Play.Count("-> READY_WARNING") == 2);
		Assert.Equal(1, PlayerMananger.Instance.TotalKills);
		Assert.True(Play.Printed("[label ReactionTimePlayer/Label]") && Play.Printed("[label KillCounter/Label] 1 KILLS"));
		// No shot this time: the CPU wins and the one health goes.
		Play.Until(() => GameManager.Instance.IsGameOver());
		Assert.Equal(0, PlayerMananger.Instance.Health);
		Assert.True(Play.Printed("[label ReactionTimeOpponent/Label]"));
	}

	[Fact]
	public void TutorialBringsTheShieldThenTheRiserThenClears() {
		Play.ToArcade();
		// Three kills bring the shield rival with its intro, seven bring the resurrect intro, and
		// the eighth kill clears the tutorial.
		WinUntil(3);
		Play.Until(() => Cpu() is CPUShield);
		Assert.True(Play.Printed(TextLoader.GetText("INTRO_SHIELD")));
		WinUntil(7);
		Play.Until(() => GameManager.Instance.IsUpdatable());
		Assert.True(Play.Printed(TextLoader.GetText("INTRO_RESURRECT")));
		WinUntil(8);
		Play.Until(() => GameManager.Instance.TutorialCleared);
		// The riser was felled twice, and the counter showed both.
		Assert.Equal(9, Play.Count("[tween KillCounter/Label] forward"));
		// The best of 8 is saved. After a restart, a tap at the title leads to the arcade with the
		// backdrop shown.
		Assert.True(Saved("maxKills\tint\t8"));
		Play.Restart();
		Play.Until(() => Play.Printed("TAP TO SHOOT"));
		Play.Tap();
		Play.Until(() => Play.Printed("[texture] Backdrop shows"));
	}

	[Fact]
	public void ShieldDeflectsAnEarlyShotThenDropsAndFiresAtOnce() {
		Play.ToArcade();
		Play.Until(() => GameManager.Instance.IsUpdatable());
		// The generated rival is replaced by a shield CPU, and the tap comes as soon as the wall
		// opens.
		Cpu().Destroy();
		RoundManager.Instance.GenerateCharacter(CharacterControlType.CPU, CPUType.SHIELD);
		Play.Until(() => WallManager.Instance.IsOpen());
		Play.Tap();
		Play.Until(() => Play.Printed("[sound] Deflect"));
		Assert.True(Play.Printed("[particles] Deflect(Clone)"));
		CPUCharacter shield = Cpu();
		Play.Until(() => Play.Printed("Shieldbearer(Clone)] Shoot"));
		// After the deflection the shield fires with a 0 ms reaction and wins, so no kill is
		// scored.
		Assert.Equal(0, shield.ReactionMs);
		Play.Until(() => GameManager.Instance.IsGameOver());
		Assert.Equal(0, PlayerMananger.Instance.TotalKills);
	}

	[Fact]
	public void HealthPackRestoresHealthThatLetsThePlayerRecover() {
		Play.ToArcade();
		Play.Until(() => GameManager.Instance.IsUpdatable());
		Cpu().Destroy();
		// A health pack stands in place of a rival, and shooting it raises health to 2.
		RoundManager.Instance.GenerateItem(ItemType.HEALTH_PACK);
		Play.Until(() => WallManager.Instance.IsOpen());
		Play.Tap();
		Play.Until(() => Play.Count("-> READY_WARNING") == 2);
		Assert.Equal(2, PlayerMananger.Instance.Health);
		// Hit once with health to spare: the player gets up and the next round follows.
		Play.Until(() => Play.Count("-> READY_WARNING") == 3);
		Assert.Equal(1, PlayerMananger.Instance.Health);
		Assert.True(Play.Printed("Gunslinger(Clone)] Recover"));
	}

	[Fact]
	public void GameOverShowsTheResultsSavesAndOffersRetryAndTitle() {
		Play.ToArcade(maxKills: 5);
		WinUntil(1);
		Play.Until(() => GameManager.Instance.IsGameOver());
		// With a saved best of 5, one kill leaves the best at 5 on the results.
		Assert.True(Play.Printed("[label Result/TotalKillsLabel] Kills: 1") && Play.Printed("Online kills: 0") && Play.Printed("Best: 5"));
		Assert.True(Play.Printed("[kpi] play_result"));
		Play.Until(() => GameObject.Find("RetryButton") != null);
		Engine.SendMessage(GameObject.Find("RetryButton"), "OnClick");
		// Retry loads the arcade a second time; after the next game over, BackToTitle loads the
		// title again.
		Play.Until(() => Play.Count("[scene] ArcadeScene") == 2);
		Assert.True(Play.Printed("dismissBanner(3)"));
		Play.Until(() => GameManager.Instance.IsGameOver());
		Engine.SendMessage(GameObject.Find("BackToTitle"), "OnClick");
		Play.Until(() => Play.Count("[scene] TitleScene") == 2);
	}

	[Fact]
	public void PlayerDataSurvivesARestart_SavedOnPauseAndOnQuit() {
		Play.Boot("nickname\tstring\tBob", "rating\tint\t40", "authenticated\tint\t1");
		Play.Until(() => Play.Printed("TAP TO SHOOT"));
		Assert.True(Play.Printed("[play games] signed in"));
		Play.Tap();
		Play.Until(() => Engine.Scene == Scenes.ARCADE);
		WinUntil(1);
		// Pausing saves the kills at once and quitting saves again, so after a restart the
		// nickname, the best of 2, rating 40 and the sign-in are read back.
		Engine.Broadcast("OnApplicationPause", true);
		Assert.True(Saved("maxKills\tint\t1"));
		Engine.Broadcast("OnApplicationPause", false);
		WinUntil(2);
		Engine.Broadcast("OnApplicationQuit");
		Play.Restart();
		Play.Until(() => Engine.Scene == Scenes.TITLE);
		ShootoutPersistence saved = ShootoutPersistence.Instance;
		Assert.Equal(new object[] { "Bob", 2, 40, true }, new object[] { saved.Nickname, saved.MaxKills, saved.Rating, saved.LoggedIn });
	}
}
