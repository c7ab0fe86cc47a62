/*
 * The outside services as the game reaches them, read from what their stand-ins printed:
 * leaderboards from the links and the game over, KPI events, the banner ad, and the rest of the
 * DirectTap wrapper with its listeners.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static DirectTapPluginAndroid;

public class ServiceTests {
	/// <summary>
	/// Leaderboard ids as they appear in the printed lines.
	/// </summary>
	const string KILLS = "YOUR_KILLS_LEADERBOARD_ID";
	const string RATING = "YOUR_RATING_LEADERBOARD_ID";
	/// <summary>
	/// Every call the ad bridge passes on is printed after this prefix; Bridged looks for prefix
	/// plus call text.
	/// </summary>
	const string BRIDGE = "[android] com.directtap.UnityWrapper.";

	/// <summary>
	/// Acts as a button press by sending OnClick to the named object, then fails if it logged any
	/// script error.
	/// </summary>
	static void Press(string name) {
		Engine.SendMessage(GameObject.Find(name), "OnClick");
		Assert.Empty(Engine.Errors);
	}

	// Plays on, with no tap, until the n-th game over shows its buttons, and a frame more for
	// them to start.
	static void ToGameOver(int n) {
		Play.Until(() => Play.Count("GAME OVER") == n && GameObject.Find("RetryButton") != null);
		Play.Frames(1);
	}

	/// <summary>
	/// Each call's text is the assertion message, so a failure names the call that was not printed;
	/// the order of calls is not checked.
	/// </summary>
	static void Bridged(params string[] calls) {
		foreach (string call in calls) {
			Assert.True(Play.Printed(BRIDGE + call), call);
		}
	}

	[Fact]
	public void GameOverLinksSignInPostAndShowAndGameOverPostsOnceSignedIn() {
		// With rating 50 and no kills the game over is reached by not tapping; nothing is signed
		// in before a link is pressed.
		Play.ToArcade(0, 50);
		ToGameOver(1);
		Assert.False(Play.Printed("[play games]"));
		// This first press is expected to show the wait label, sign in, save authenticated as 1 in
		// the prefs file, post the 0 kills and then show the board with that score.
		Press("KillsLeaderboard");
		Assert.True(Play.Printed("[tween PleaseWait/Label] forward"));
		Assert.True(Play.Printed("[play games] signed in"));
		Assert.Contains("authenticated\tint\t1", File.ReadAllText(Engine.PrefsPath));
		Assert.True(Play.Printed("[play games] score 0 posted to " + KILLS));
		Assert.True(Play.Printed("[play games] leaderboard " + KILLS + ": 0"));

		// Signed in, the next game over posts the kills (a best) and the rating, and a link
		// only shows its board.
		Press("RetryButton");
		// Signed in already, this game over posts kills again, making two posts, and the rating
		// 50, while the later link causes no second sign-in and no second wait label.
		ToGameOver(2);
		Assert.Equal(2, Play.Count("[play games] score 0 posted to " + KILLS));
		Assert.True(Play.Printed("[play games] score 50 posted to " + RATING));
		Press("RatingLeaderboard");
		Assert.True(Play.Printed("[play games] leaderboard " + RATING + ": 50"));
		Assert.Equal(1, Play.Count("[play games] signed in"));
		Assert.Equal(1, Play.Count("[tween PleaseWait/Label] forward"));
	}

	[Fact]
	public void TitleLinksSignInAndShowWithoutPostingAndASavedSignInSignsInOnTheNextStart() {
		// With no rating line and no sign-in saved, both boards show an empty score, and nothing
		// is posted from the title.
		Play.Boot("nickname\tstring\tBob", "maxKills\tint\t8");
		Play.Until(() => Play.Printed("TAP TO SHOOT"));
		Assert.False(Play.Printed("[play games]"));
		Press("RatingLeaderboard");
		Press("KillsLeaderboard");
		Assert.Equal(1, Play.Count("[tween PleaseWait/Label] forward"));
		Assert.Equal(1, Play.Count("[play games] signed in"));
		Assert.True(Play.Printed("[play games] leaderboard " + RATING + ": \n"));
		Assert.True(Play.Printed("[play games] leaderboard " + KILLS + ": \n"));
		Assert.False(Play.Printed("posted"));

		// Booting from the file's lines, which now include the saved sign-in, signs in at start
		// with no press.
		Play.Boot(File.ReadAllLines(Engine.PrefsPath));
		Play.Until(() => Play.Printed("TAP TO SHOOT"));
		Assert.True(Play.Printed("[play games] signed in"));
	}

	[Fact]
	public void KpiPlayResultAndNetworkErrorsReachTheTracker() {
		// KPIValues keeps its counts between tests, so output is captured anew and the values
		// reset first.
		Play.Listen();
		KPIValues.Reset();
		KPIValues.RatingInitial = 100;
		KPIValues.PlayTimeMs = 12000;
		// Worked values: 12000 ms shows as 12, the rating diff is 116 − 100 = 16, and the reaction
		// times 300 and 200 give average 250 and fastest 200; kills passed true count as
		// networked.
		KPIValues.IncrementRoundCount(true);
		KPIValues.IncrementKills(true);
		KPIValues.IncrementKills(false);
		KPIValues.UpdateReactionMs(300);
		KPIValues.UpdateReactionMs(200);
		KPIValues.RatingFinal = 116;
		KPIValues.SendPlayResultValues();
		Assert.True(Play.Printed("[kpi] play_result: play_time=12, round_count_total=2, round_count_networked=1, "
			+ "kills_total=2, kills_networked=1, rating_final=116, rating_diff=16, reaction_ms_average=250, reaction_ms_fastest=200\n"));
		// True reports a paused app with no network cause; false with a cause reports a connection
		// failure and the cause's name.
		KPIValues.SendNetworkError(true);
		KPIValues.SendNetworkError(false, DisconnectCause.ExceptionOnConnect);
		Assert.True(Play.Printed("[kpi] network_error: error_code=PausedApp, photon_error_code=none\n"));
		Assert.True(Play.Printed("[kpi] network_error: error_code=ConnectionFailure, photon_error_code=ExceptionOnConnect\n"));
	}

	[Fact]
	public void BannerAdStartsTheSdkThenShowsAndDismissesABottomBanner() {
		// One frame after reaching the arcade the ad bridge is expected to have started and shown
		// a bottom banner of type 3, and hiding dismisses the same type.
		Play.ToArcade();
		Play.Frames(1);
		Bridged("start(YOUR_DIRECTTAP_APPLICATION_CODE, {'fullscreenOrientation':2, 'iconPosition':'bottom-right'}, False)",
			"showBanner(3, {'bannerPosition':'bottom'})");
		Assert.False(Play.Printed("dismissBanner"));
		AdManager.Instance.HideBannerAd();
		Bridged("dismissBanner(3)");
	}

	[Fact]
	public void DirectTapCallsReachTheBridgeAndListenersRaiseTheirEvents() {
		Engine.Reset();
		Play.Listen();
		// From the expected lines, the dismiss of the full screen carries False and that of the
		// finish screen True, and banner calls carry 3 for Banner, 4 for LargeBanner and 5 for
		// LandscapeBanner.
		new FullScreen().SetUseListener(true).SetNoWait(true).Show();
		FullScreen.Dismiss();
		new FinishScreen().Show();
		FinishScreen.Dismiss();
		new Icon().SetIconOrientation(IconOrientationVertical).SetIconPosition(IconPositionTopLeft)
			.SetIconNumber(3).SetIconSize(64).SetRefreshTimeInterval(30).Show();
		Icon.MakeVisible(false);
		Icon.ChangePosition(IconPositionBottom);
		Icon.Refresh();
		Icon.Dismiss();
		new LargeBanner().SetBannerFitScreenWidth(true).SetBannerPosition(BannerPositionTop).Show();
		LandscapeBanner.MakeVisible(true);
		Banner.ChangePosition(BannerPositionTop);
		LargeBanner.Refresh();
		LandscapeBanner.Dismiss();
		new AdsRectangle().SetAdNumber(5).Get();
		Bridged("showFullScreen(True, True)", "dismissFullScreen(False)", "showFinishScreen(False, False)", "dismissFullScreen(True)",
			"showIcon({'iconOrientation':'vertical', 'iconPosition':'top-left', 'iconNumber':3, 'iconSize':64, 'refreshTimeInterval':30})",
			"makeIconVisible(False)", "changeIconPosition('bottom')", "refreshIcon()", "dismissIcon()",
			"showBanner(4, {'bannerPosition':'top', 'bannerFitScreenWidth':'true'})", "makeBannerVisible(5, True)",
			"changeBannerPosition(3, 'top')", "refreshBanner(4)", "dismissBanner(5)", "getAds(12, {'adNumber':5})");

		// The listener takes callbacks as strings and raises static events; handlers are removed
		// in finally so they cannot outlive this test.
		DirectTapPluginAndroid listener = new GameObject("DirectTap").AddComponent<DirectTapPluginAndroid>();
		List<string> heard = new List<string>();
		Action waiting = () => heard.Add("waiting"), show = () => heard.Add("show");
		Action<int> notPossible = c => heard.Add("not possible " + c), dismiss = c => heard.Add("dismiss " + c);
		Action<int> failed = c => heard.Add("failed " + c);
		List<DirectTapAd> got = null;
		Action<List<DirectTapAd>> ads = l => heard.Add((got = l).Count + " ads");
		onStartWaiting += waiting; onShow += show; onShowNotPossible += notPossible;
		onDismiss += dismiss; onFailedToReceiveAds += failed; onReceiveAds += ads;
		try {
			listener.DirectTapListenerOnStartWaiting();
			listener.DirectTapListenerOnShow();
			listener.DirectTapListenerOnShowNotPossible("2");
			listener.DirectTapListenerOnDismiss("4");
			listener.DirectTapListenerOnFailedToReceiveAds("2");
			// Two ads; the second has no screenshots, which leaves a trailing space in its
			// expected line, and each rating is kept as the string given.
			listener.DirectTapListenerOnReceiveAds("""
				[{"campaignId": 7, "downloadUrl": "market://a", "campaignType": 1, "data": "d7", "impressionId": "i7",
				  "name": "Alpha", "description": "first", "category": "Action", "packageName": "com.a", "imageUrl": "a.png",
				  "rating": "4.5", "ratingImageUrl": "ra.png", "listScreenShotsUrl": ["a1.png", "a2.png"]},
				 {"campaignId": 9, "downloadUrl": "market://b", "campaignType": 2, "data": "d9", "impressionId": "i9",
				  "name": "Beta", "description": "second", "category": "Puzzle", "packageName": "com.b", "imageUrl": "b.png",
				  "rating": "3", "ratingImageUrl": "rb.png", "listScreenShotsUrl": []}]
				""");
		} finally {
			onStartWaiting -= waiting; onShow -= show; onShowNotPossible -= notPossible;
			onDismiss -= dismiss; onFailedToReceiveAds -= failed; onReceiveAds -= ads;
		}
		Assert.Equal(new[] { "waiting", "show", "not possible 2", "dismiss 4", "failed 2", "2 ads" }, heard);
		Assert.Equal(new[] { "Alpha first Action com.a a.png 4.5 ra.png a1.png a2.png", "Beta second Puzzle com.b b.png 3 rb.png " },
			got.Select(a => string.Join(" ", a.Name, a.Description, a.Category, a.PackageName, a.ImageUrl, a.Rating, a.RatingImageUrl, string.Join(" ", a.ScreenShotUrlList))));
		// Tapping the second ad passes its download url, campaign id 9, package, impression id,
		// campaign type 2 and data through the bridge.
		got[1].Tap();
		Bridged("buildListAdFromJson([{", "tapAds(market://b, 9, com.b, i9, 2, d9)");
	}

	[Fact]
	public void ConfigLeavesOutRejectedValuesAndBadCausesFallBack() {
		Engine.Reset();
		Play.Listen();
		// A has no settings; every setting on B is rejected, orientation 7 and both quoted values;
		// on C, orientation 4 is rejected while the top position, size 32 and test mode go
		// through.
		new Starter("A").Start();
		new Starter("B").SetFullScreenOrientation(7).SetIconOrientation("'diagonal'").SetIconPosition("'middle'").Start();
		new Starter("C").SetFullScreenOrientation(4).SetIconPosition(IconPositionTop).SetIconSize(32).SetTestMode(true).Start();
		// An empty config sends an empty string; only rejected values leave the braces; no comma
		// before the first entry kept.
		Bridged("start(A, , False)", "start(B, {}, False)", "start(C, {'iconPosition':'top', 'iconSize':32}, True)");

		DirectTapPluginAndroid listener = new GameObject("DirectTap").AddComponent<DirectTapPluginAndroid>();
		List<int> causes = new List<int>();
		Action<int> heard = causes.Add;
		onShowNotPossible += heard; onDismiss += heard; onFailedToReceiveAds += heard;
		// The delegate answers whether to quit for a cause: yes for every cause but
		// ShowNoticeNotLoaded.
		isQuitOnShowNotPossible = c => c != ShowNoticeNotLoaded;
		try {
			listener.DirectTapListenerOnShowNotPossible("x");
			listener.DirectTapListenerOnDismiss("x");
			listener.DirectTapListenerOnFailedToReceiveAds("x");
			// On finish the game quits unless the delegate declines for a cause that parses.
			listener.DirectTapListenerOnShowNotPossibleOnFinish("3");
			Assert.False(Engine.QuitRequested);
			listener.DirectTapListenerOnShowNotPossibleOnFinish("x");
			Assert.True(Engine.QuitRequested);
		} finally {
			onShowNotPossible -= heard; onDismiss -= heard; onFailedToReceiveAds -= heard;
			isQuitOnShowNotPossible = null;
		}
		// Causes that do not parse fall back per event: ShowErrorNoApplication on show,
		// DismissCloseButton on dismiss, GetErrorNoApplication on failed ads, while "3" on finish
		// is raised as 3.
		Assert.Equal(new[] { ShowErrorNoApplication, DismissCloseButton, GetErrorNoApplication, 3, ShowErrorNoApplication }, causes);
	}
}
