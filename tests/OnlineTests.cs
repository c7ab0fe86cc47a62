/*
 * Online duels: the arcade scene against another game, which a test plays as a raw client of the
 * Photon stand-in's relay (JSON lines), on a loopback port of this class's own.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class OnlineTests : IDisposable {
	static readonly int PORT = Play.FreePort();
	readonly string port = Environment.GetEnvironmentVariable("SHOOTOUT_RELAY_PORT");

	// The first connect in this process opens the relay on the port; the game starts offline.
	public OnlineTests() {
		Environment.SetEnvironmentVariable("SHOOTOUT_RELAY_PORT", PORT.ToString());
		Engine.Reset();
		PhotonNetwork.ConnectUsingSettings("test");
		PhotonNetwork.Disconnect();
	}

	public void Dispose() {
		PhotonNetwork.Disconnect();
		Environment.SetEnvironmentVariable("SHOOTOUT_RELAY_PORT", port);
	}

	[Fact]
	public void GamesMeetInARoomTheMasterLocksAndRetriesKeepTheirIntervals() {
		Play.ToArcade(8, 100);
		float connect = MsOf("DISCONNECTED -> CONNECTING");
		Play.Wait(() => PhotonNetwork.isMasterClient);
		Assert.True(Play.Printed("No random room found; creating"));
		Assert.True(Play.Printed("[label GUIGame/RoomName] " + PhotonNetwork.room.name + "(IS_MASTER: True)"));
		Assert.InRange(MsOf("Retrying random join (closing current room)") - connect, 4990, 5040);
		Play.Wait(() => Play.Count("Created room") == 2);
		// Eve joins; the master locks the room, and a room holds two.
		using (Peer eve = new Peer("Eve", PORT), carl = new Peer("Carl", PORT)) {
			eve.Send("joinRandom");
			Assert.Equal(PhotonNetwork.room.name, (string)eve.Next("joined")["room"]);
			Play.Wait(() => !PhotonNetwork.room.open);
			carl.Send("joinRandom");
			carl.Next("joinRandomFailed");
		}
		WinRound();
		// A lost connection is tried again after the interval.
		PhotonNetwork.Disconnect();
		float lost = Time.time * 1000;
		Assert.InRange(MsOf("Retrying connect to server") - lost, 2990, 3040);
		Play.Wait(() => PhotonNetwork.room != null);
	}

	[Fact]
	public void DuelIsSetUpOverTheRelayAndTheFasterShotWins() {
		using (Peer eve = Host()) {
			JsonObject[] challenge = Challenge(eve);
			Assert.Equal(Peer.Args("Bob", 100).ToJsonString(), challenge[0]["data"].ToJsonString());
			Assert.Equal(20, challenge[1]["args"][0]["v"].AsArray().Count);
			Play.Until(() => GameManager.Instance.IsUpdatable());
			Assert.True(Play.Printed("[tween ChallengerWarning/Label] forward"));
			foreach (string shown in new[] { "Name] Bob", "RatingNum] 100", "Title] Cowpoke", "Name] Eve", "RatingNum] 300", "Title] Deputy" }) {
				Assert.True(Play.Printed("[label Background/" + shown), shown);
			}
			Play.Until(() => WallManager.Instance.IsOpen());
			Play.Frames(20);
			Play.Tap();
			float bob = (float)eve.Next("rpc", "RPC_Fire")["args"][0]["v"];
			// Bob's screen waits under the blur for Eve's time, which is faster.
			Assert.Equal(0, SceneManager.GameSpeed);
			eve.Rpc((int)challenge[0]["view"], "RPC_Fire", bob - 100, 1);
			eve.Next("rpc", "RPC_Die");
			Assert.Equal(1, SceneManager.GameSpeed);
			Assert.True(Play.Printed("[label ReactionTimeOpponent/Label] " + ((bob - 100) / 1000).ToString("0.000")));
			Assert.Null(eve.Find("rpc", "RPC_ClientReady"));
		}
	}

	[Fact]
	public void OnlineWinMovesTheRatingCountsTheKillAndCoolsDown() {
		using (Peer eve = Host()) {
			int view = (int)Challenge(eve)[0]["view"];
			Play.Until(() => WallManager.Instance.IsOpen());
			Play.Tap();
			float bob = (float)eve.Next("rpc", "RPC_Fire")["args"][0]["v"];
			eve.Rpc(view, "RPC_Fire", bob + 100, 1);
			Assert.Equal(bob, (float)eve.Next("rpc", "RPC_Kill")["args"][0]["v"]);
			// Elo, K 32 and D 200: 100 beating 300 gains 29, and a level.
			Assert.Equal(129, PlayerPrefs.GetInt("rating"));
			Play.Until(() => Play.Printed("[label RatingScore/Label] 129") && Play.Printed("[label RatingTitle/Label] Ranch Hand"));
			Assert.Equal(1, PlayerMananger.Instance.NetworkedKills);
			float end = MsOf("Cooldown start");
			Assert.InRange(MsOf("Cooldown over") - end, 4990, 5040);
			Assert.False(RoundManager.Instance.IsNetworkedMatch());
			Assert.True(PhotonNetwork.room.open);
		}
	}

	[Fact]
	public void OpponentDroppingInTheDuelCancelsItAndTheMastersRoomReopens() {
		Peer eve = Host();
		Challenge(eve);
		Play.Until(() => GameManager.Instance.IsUpdatable());
		eve.Dispose();
		Play.Wait(() => GameManager.Instance.IsCancelingNetworkMatch());
		Assert.True(Play.Printed("[tween NetworkMatchCancel/Label] forward"));
		// The room stays locked through the cooldown, then opens again.
		using (Peer carl = new Peer("Carl", PORT)) {
			carl.Send("joinRandom");
			carl.Next("joinRandomFailed");
			Play.Until(() => !PhotonManager.Instance.CoolingDown);
			JsonObject joined = null;
			Play.Wait(() => {
				carl.Send("joinRandom");
				return (joined = carl.Find("joined")) != null;
			});
			Assert.Equal(PhotonNetwork.room.name, (string)joined["room"]);
		}
		Play.Until(() => GameManager.Instance.IsUpdatable());
		Assert.False(RoundManager.Instance.IsNetworkedMatch());
	}

	[Fact]
	public void MasterLeavingBeforeTheDuelHandsTheRoomToTheClientAndCancels() {
		using (Peer eve = Guest()) {
			WinRound();
			Play.Until(() => GameManager.Instance.IsPreparingNetworkMatch());
			eve.Send("leave");
			Play.Wait(() => GameManager.Instance.IsCancelingNetworkMatch());
			Assert.True(PhotonNetwork.isMasterClient);
			Assert.True(Play.Printed("[tween NetworkMatchCancel/Label] forward"));
		}
	}

	[Fact]
	public void PausingTheDuelCountsALossReportsItAndDisconnectsAndResumingReconnects() {
		using (Peer eve = Host()) {
			Challenge(eve);
			Engine.Broadcast("OnApplicationPause", true);
			Assert.Contains("rating\tint\t97", File.ReadAllText(Engine.PrefsPath));
			Assert.True(Play.Printed("[kpi] network_error: error_code=PausedApp"));
			Assert.False(PhotonNetwork.connected);
			eve.Next("gone");
			Engine.Broadcast("OnApplicationPause", false);
			Play.Wait(() => PhotonNetwork.room != null);
		}
	}

	[Fact]
	public void ClientAnswersReadyOnceFollowsTheMastersWallAndRejoinsAfterItsCooldown() {
		using (Peer eve = Challenger()) {
			// No ClientReady before Eve's relay is there, and only one after it.
			Play.Frames(60);
			Assert.Null(eve.Find("rpc", "RPC_ClientReady"));
			int view = eve.Id * 1000 + 1;
			EvesRelay(eve, view);
			Assert.Equal(Peer.Args("Bob", 100).ToJsonString(), eve.Next("rpc", "RPC_ClientReady")["args"].ToJsonString());
			eve.Rpc(view, "RPC_SendFixedTimes", Enumerable.Repeat(3000, 20).ToArray());
			Play.Until(() => GameManager.Instance.IsUpdatable());
			float go = Time.time * 1000;
			Assert.InRange(MsOf(() => WallManager.Instance.IsOpen()) - go, 2960, 3010);
			Assert.Null(eve.Find("rpc", "RPC_ClientReady"));
			Play.Tap();
			eve.Next("rpc", "RPC_Fire");
			// Eve is hit: the client leaves the room and looks for one again only after its cooldown.
			eve.Rpc(view, "RPC_Die");
			eve.Next("gone");
			Play.Frames(200);
			Assert.Null(eve.Find("entered"));
			MsOf("Cooldown over");
			eve.Next("entered");
		}
	}

	[Fact]
	public void ClientWhoseReadyCannotGoOutYetWaitsEvenWhenTheMasterIsReady() {
		using (Peer eve = Challenger()) {
			// Eve's relay and wall times come before Bob's warning has shown, and the relay goes again.
			int view = eve.Id * 1000 + 1;
			EvesRelay(eve, view);
			eve.Rpc(view, "RPC_SendFixedTimes", Enumerable.Repeat(3000, 20).ToArray());
			eve.Send("destroy", "view", view);
			Play.Wait(() => Play.Printed("Received RPC: SendFixedTimes") && !PhotonManager.Instance.RpcRelay);
			Play.Until(() => Play.Printed("[sound] NewChallenger"));
			Play.Frames(90);
			Assert.True(GameManager.Instance.IsPreparingNetworkMatch());
			Assert.Null(eve.Find("rpc", "RPC_ClientReady"));
			// Her next relay takes Bob's ready, and the duel starts.
			EvesRelay(eve, view + 1);
			eve.Next("rpc", "RPC_ClientReady");
			Play.Until(() => GameManager.Instance.IsUpdatable());
		}
	}

	[Fact]
	public void LeavingCancelsOnlyANetworkedMatchBeingPreparedShownOrPlayed() {
		Play.ToArcade();
		GameManager game = GameManager.Instance;
		Play.Until(() => game.IsUpdatable());
		game.NotifyRoomFilled(true);
		Assert.True(game.PendingArcadeChallenger);
		game.NotifyRoomFilled(false);
		Assert.False(game.PendingArcadeChallenger || game.IsCancelingNetworkMatch());
		// A challenge, canceled while being prepared, shown, announced or played.
		game.NotifyRoomFilled(true);
		RoundManager.Instance.NextRound();
		foreach (Action state in new Action[] { () => { }, game.NetworkMatchInfo, game.ReadyWarning, game.Play }) {
			PhotonManager.Instance.SetOpponentInfo("Eve", 300);
			state();
			game.NotifyRoomFilled(false);
			Assert.True(game.IsCancelingNetworkMatch());
		}
		game.PostMatch(false, true);
		game.NotifyRoomFilled(false);
		Assert.True(game.IsPostMatch());
	}

	[Fact]
	public void EvesTimeBeforeBobFiresShootsOnTimeAndAfterItIsComparedWithBobs() {
		// Eve's 300 ms, come before the wall opens or 200 ms after: her draw starts 300 ms after the
		// opening, and Bob, who has not fired, is hit.
		foreach (bool wallOpen in new[] { false, true }) {
			NetworkedRound();
			float open = MsOf(() => !wallOpen || WallManager.Instance.IsOpen());
			Play.Frames(wallOpen ? 12 : 0);
			RoundManager.Instance.NetworkReceivedFire(300, 1);
			if (!wallOpen) {
				open = MsOf(() => WallManager.Instance.IsOpen());
			}
			Assert.InRange(MsOf("[label ReactionTimeOpponent/Label] 0.300 s") - open, 350, 400);
			Assert.Equal(97, ShootoutPersistence.Instance.Rating);
		}
		// Bob fired first and waits; the faster time of the two wins.
		foreach (float eve in new[] { 100f, 2000f }) {
			NetworkedRound();
			Play.Until(() => WallManager.Instance.IsOpen());
			Play.Frames(20);
			Play.Tap();
			Play.Until(() => SceneManager.GameSpeed == 0);
			RoundManager.Instance.NetworkReceivedFire(eve, 1);
			Assert.Equal(1, SceneManager.GameSpeed);
			Play.Until(() => GameManager.Instance.IsPostMatch());
			Assert.Equal(eve < 1000 ? 97 : 129, ShootoutPersistence.Instance.Rating);
		}
	}

	// Bob in a CPU round turned into a networked one against Eve (300), offline, the relay made here.
	static void NetworkedRound() {
		Play.ToArcade(0, 100);
		Play.Until(() => GameManager.Instance.IsUpdatable());
		GameManager.Instance.NotifyRoomFilled(true);
		RoundManager.Instance.NextRound();
		Play.Frames(1);
		PhotonManager.Instance.SetOpponentInfo("Eve", 300);
		PhotonManager.Instance.RpcRelay = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("RPCRelay"))).GetComponent<RPCRelay>();
		GameManager.Instance.Play();
	}

	// Bob (100) opens a room and Eve joins it; Bob locks it.
	static Peer Host() {
		Play.ToArcade(8, 100);
		Play.Wait(() => PhotonNetwork.isMasterClient);
		Peer eve = new Peer("Eve", PORT);
		eve.Send("joinRandom");
		eve.Next("joined");
		Play.Wait(() => !PhotonNetwork.room.open);
		return eve;
	}

	// Eve opens a room and Bob (100) joins it.
	static Peer Guest() {
		Peer eve = new Peer("Eve", PORT);
		eve.Send("create", "room", "EVE", "max", 2);
		eve.Next("created");
		Play.ToArcade(8, 100);
		eve.Next("entered");
		return eve;
	}

	// Bob, in Eve's room, wins a round and prepares to duel her.
	static Peer Challenger() {
		Peer eve = Guest();
		Play.Wait(() => Play.Printed("[label GUIGame/RoomName] EVE(IS_MASTER: False)"));
		WinRound();
		Play.Until(() => GameManager.Instance.IsPreparingNetworkMatch());
		return eve;
	}

	// Eve, the master, instantiates her RPC relay (300) under the view.
	static void EvesRelay(Peer eve, int view) {
		eve.Send("inst", "prefab", "RPCRelay", "view", view, "data", Peer.Args("Eve", 300), "pos", new[] { 0, 0, 0 }, "rot", new[] { 0, 0, 0, 1 });
	}

	// Bob shoots the CPU; at the round's end he challenges Eve, who answers ClientReady (300).
	// Gives the relay's instantiation and the fixed wall times.
	static JsonObject[] Challenge(Peer eve) {
		WinRound();
		JsonObject inst = eve.Next("inst");
		eve.Rpc((int)inst["view"], "RPC_ClientReady", "Eve", 300);
		return new[] { inst, eve.Next("rpc", "RPC_SendFixedTimes") };
	}

	// The first CPU of a game is a plain one: a shot as the wall opens beats it.
	static void WinRound() {
		Play.Until(() => WallManager.Instance.IsOpen());
		Play.Tap();
		Play.Until(() => GameManager.Instance.IsPostMatch());
	}

	// The game time in ms when the condition first holds, or the text is first printed.
	static float MsOf(Func<bool> condition) {
		Play.Until(condition);
		return Time.time * 1000;
	}

	static float MsOf(string text) {
		return MsOf(() => Play.Printed(text));
	}
}
