/*
 * The other components src offers to a scene, each on an object; a second game, where needed, is
 * played over the relay's protocol.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.DemoParticle;
using UnityEngine;
using Xunit;

public class ComponentTests {
	/// <summary>
	/// The whole class shares one relay port, found once. Room and the view-label test connect
	/// through it, while the server-time test runs its own listener.
	/// </summary>
	static readonly int port = Play.FreePort();
	static Peer other;

	/// <summary>
	/// This exposes ImageEffectBase's material as Made, so the last test can check when the
	/// material is created and destroyed.
	/// </summary>
	class Effect : ImageEffectBase {
		public Material Made => material;
	}

	static void Fresh() {
		Engine.Reset();
		Play.Listen();
	}

	/// <summary>
	/// It sums the absolute differences on the three axes. For example, (1, 0, 2) against (1,
	/// 0.00005, 2) sums to 0.00005 and passes; a failure message shows the actual vector.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) {
		Vector3 d = expected - actual;
		Assert.True(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) < 1e-4, actual + "");
	}

	// Connects via that port, leaving the setting as it was.
	static void Connect(int relayPort) {
		// The saved value is restored even when it is null, which deletes the variable, so a port
		// set here does not carry into later tests.
		string was = Environment.GetEnvironmentVariable("SHOOTOUT_RELAY_PORT");
		Environment.SetEnvironmentVariable("SHOOTOUT_RELAY_PORT", relayPort.ToString());
		PhotonNetwork.ConnectUsingSettings("1");
		Environment.SetEnvironmentVariable("SHOOTOUT_RELAY_PORT", was);
	}

	// This game in a room with a second game, the other one.
	static void Room(string name) {
		// The order matters: this game connects, creates a two-player room and waits until it is
		// inside before the second game joins. Waiting for two players makes sure later messages
		// reach both games.
		Connect(port);
		Play.Wait(() => PhotonNetwork.connected);
		PhotonNetwork.CreateRoom(name, new RoomOptions { maxPlayers = 2 }, null);
		Play.Wait(() => PhotonNetwork.room != null);
		other = new Peer("Other", port);
		other.Send("join", "room", name);
		Play.Wait(() => PhotonNetwork.room.playerCount == 2);
	}

	[Fact]
	public void ServerTimeShowsTheOffsetAndFetchesAFreshOne() {
		Fresh();
		// Port 0 lets the system pick a free port. Here the test plays the relay itself, accepting
		// this game's connection and answering it by hand.
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		Connect(((IPEndPoint)server.LocalEndpoint).Port);
		other = new Peer(server.AcceptTcpClient());
		// The server time is set ahead of this machine's tick count. The label must then read
		// 5000, and 9000 after the fetch below.
		other.Send("welcome", "id", 1, "time", Environment.TickCount + 5000999);
		new GameObject("ServerTime").AddComponent<ServerTime>();
		Play.Wait(() => Play.Printed("label: Time Offset: 5000"));
		// This marks the button with text "fetch" as pressed. On the next Step, GUILayout.Button
		// returns true for it, and the other side must then receive a "time" request.
		Engine.Clicked = "fetch";
		Engine.Step();
		other.Next("time");
		other.Send("time", "time", Environment.TickCount + 9000999);
		Play.Wait(() => Play.Printed("label: Time Offset: 9000"));
		server.Stop();
	}

	[Fact]
	public void AllocatorSpawnsEverywhereAndOnClickDestroyRemoves() {
		Fresh();
		ManualPhotonViewAllocator alloc = new GameObject("Allocator").AddComponent<ManualPhotonViewAllocator>();
		alloc.Prefab = Engine.Asset(new GameObject("Box"));
		alloc.Prefab.AddComponent<OnClickDestroy>();
		// The allocator's own view gets id 7, and the InstantiateRpc below must go out on that
		// view, buffered.
		alloc.GetComponent<PhotonView>().viewID = 7;
		Room("allocator");
		// With the hit point at (1, 0, 2), the copy is expected at (1, 5, 2): the same x and z,
		// five units up.
		InputToEvent.inputHitPos = new Vector3(1, 0, 2);
		alloc.AllocateManualPhotonView();
		JsonObject rpc = other.Next("rpc");
		// The new view id is the first RPC argument, and the clone on this side must carry the
		// same id.
		int id = (int)rpc["args"][0]["v"];
		Assert.Equal("InstantiateRpc/7/true", rpc["method"] + "/" + rpc["view"] + "/" + rpc["buffered"]);
		GameObject copy = GameObject.Find("Box(Clone)");
		Assert.Equal(id, copy.GetPhotonView().viewID);
		Assert.Equal(new Vector3(1, 5, 2), copy.transform.position);
		Engine.SendMessage(copy, "OnClick");
		rpc = other.Next("rpc");
		Assert.Equal("DestroyRpc/" + id + "/true", rpc["method"] + "/" + rpc["view"] + "/" + rpc["buffered"]);
		// Destroy only takes effect at the end of a frame, so the copy still tests as alive until
		// this Step.
		Engine.Step();
		Assert.False(copy);
		// The id is free again; with DestroyByRpc off, PhotonNetwork.Destroy.
		alloc.AllocateManualPhotonView();
		copy = GameObject.Find("Box(Clone)");
		Assert.Equal(id, copy.GetPhotonView().viewID);
		copy.GetComponent<OnClickDestroy>().DestroyByRpc = false;
		Engine.SendMessage(copy, "OnClick");
		Assert.Equal(id, (int)other.Next("destroy")["view"]);
		Engine.Step();
		Assert.False(copy);
	}

	[Fact]
	public void MoveByKeysMovesOnlyTheOwnedCopy() {
		Fresh();
		// The prefab is registered under the name Mover, so both the other game's inst message and
		// PhotonNetwork.Instantiate below can find it.
		Engine.Asset(new GameObject("Mover"), "Mover").AddComponent<MoveByKeys>();
		Room("move");
		// This view id lies in the other player's block of a thousand (for example 2001 when its
		// Id is 2), so that copy belongs to the other game.
		other.Send("inst", "prefab", "Mover", "view", other.Id * 1000 + 1, "data", new int[0], "pos", new[] { 0, 0, 0 }, "rot", new[] { 0, 0, 0, 1 });
		Play.Wait(() => GameObject.Find("Mover(Clone)") != null);
		Transform theirs = GameObject.Find("Mover(Clone)").transform;
		Transform mine = PhotonNetwork.Instantiate("Mover", Vector3.zero, Quaternion.identity, 0, new object[0]).transform;
		// Holding W and D for one Step must move this game's copy 10/60 along both x and z, while
		// the other player's copy stays at zero. S and A then bring it back to zero.
		Engine.Keys.UnionWith(new[] { KeyCode.W, KeyCode.D });
		Engine.Step();
		Near(new Vector3(10f / 60, 0, 10f / 60), mine.position);
		Assert.Equal(Vector3.zero, theirs.position);
		Engine.Keys.Clear();
		Engine.Keys.UnionWith(new[] { KeyCode.S, KeyCode.A });
		Engine.Step();
		Near(Vector3.zero, mine.position);
	}

	[Fact]
	public void PointedAtInfoLabelsTheViewUnderThePointer() {
		Fresh();
		Connect(port);
		Play.Wait(() => PhotonNetwork.connected);
		new GameObject("Info").AddComponent<PointedAtGameObjectInfo>();
		Engine.MousePosition = new Vector3(100, 200, 0);
		// An object without a PhotonView draws nothing, so no GUI line is printed.
		InputToEvent.goPointedAt = new GameObject("Plain");
		PhotonView view = new GameObject("Door").AddComponent<PhotonView>();
		view.viewID = 7;
		view.prefix = 2;
		Engine.Step();
		Assert.False(Play.Printed("[gui]"));
		InputToEvent.goPointedAt = view.gameObject;
		Engine.Step();
		// The label sits beside the pointer at (100, 200). Its x is 100 + 5 = 105, and its y
		// counts from the top of the 1280-high screen: 1280 - 200 - 15 = 1065. View 7, with
		// instantiation id 0 and prefix 2, shows as a scene view.
		Assert.True(Play.Printed("[gui] label at (105, 1065): ViewID 7 InstID 0 Lvl 2 scene"));
		// An id this game allocated shows as "mine". Adding 1000 moves it into the next player's
		// block, and the label gives that owner as id / 1000 + 1.
		int id = view.viewID = view.instantiationId = PhotonNetwork.AllocateViewID();
		Engine.Step();
		Assert.True(Play.Printed("ViewID " + id + " InstID " + id + " Lvl 2 mine"));
		view.viewID += 1000;
		Engine.Step();
		Assert.True(Play.Printed("ViewID " + (id + 1000) + " InstID " + id + " Lvl 2 owner: " + (id / 1000 + 1)));
	}

	[Fact]
	public void OnClickLoadsASceneOrUrlAndMarkedObjectsStay() {
		Fresh();
		Scenes.Install();
		GameObject kept = new GameObject("Kept"), gone = new GameObject("Gone");
		kept.AddComponent<TestDontDestroyOnLoad>();
		OnClickLoadSomething link = kept.AddComponent<OnClickLoadSomething>();
		// After one Step the named scene is current; the object with TestDontDestroyOnLoad is kept
		// and the other object is destroyed.
		link.ResourceToLoad = Scenes.NAME_INPUT;
		link.OnClick();
		Engine.Step();
		Assert.Equal(Scenes.NAME_INPUT, Engine.Scene);
		Assert.True(kept);
		Assert.False(gone);
		link.ResourceTypeToLoad = OnClickLoadSomething.ResourceTypeOption.Web;
		link.ResourceToLoad = "http://a.example/";
		link.OnClick();
		// A Web resource is opened as a URL, which the stub Application prints instead of opening.
		Assert.True(Play.Printed("[open url] http://a.example/"));
	}

	[Fact]
	public void TimeKeeperDueAfterIntervalOrWhenSetNeverWhenDisabled() {
		// With a 300 ms interval, the keeper is not due at once and is due after 350 ms. It is not
		// due again after Reset, is due when set by hand, and is never due while disabled, even
		// when set.
		TimeKeeper k = new TimeKeeper(300);
		Assert.False(k.ShouldExecute);
		Thread.Sleep(350);
		Assert.True(k.ShouldExecute);
		k.Reset();
		Assert.False(k.ShouldExecute);
		k.ShouldExecute = true;
		Assert.True(k.ShouldExecute);
		k.IsEnabled = false;
		Assert.False(k.ShouldExecute);
	}

	[Fact]
	public void OpponentNameShowsAfterItsTweenAndClearsOnHide() {
		Fresh();
		GUIOpponentName gui = new GameObject("OpponentName").AddComponent<GUIOpponentName>();
		GameObject sprite = new GameObject("Sprite");
		sprite.transform.parent = gui.transform;
		UILabel label = sprite.AddComponent<UILabel>();
		TweenAlpha show = sprite.AddComponent<TweenAlpha>(), hide = sprite.AddComponent<TweenAlpha>();
		// There are two alpha tweens on one sprite: the one in tweenGroup 1 hides and the other
		// shows. Both start disabled and last 0.1 s, and their onFinished lists call OnShown and
		// OnHidden.
		hide.tweenGroup = 1;
		show.enabled = hide.enabled = false;
		show.duration = hide.duration = 0.1f;
		EventDelegate.Add(show.onFinished, gui.OnShown);
		EventDelegate.Add(hide.onFinished, gui.OnHidden);
		Engine.Step();
		Assert.False(gui.gameObject.activeSelf);
		gui.Show("Rival");
		Engine.Step();
		// Show does not set the name itself; it appears once the show tween has finished within
		// ten frames. Hide clears it at once, and the panel goes inactive when the hide tween
		// ends.
		Assert.Null(label.text);
		Play.Frames(10);
		Assert.Equal("Rival", label.text);
		gui.Hide();
		Assert.Equal("", label.text);
		Play.Frames(10);
		Assert.False(gui.gameObject.activeSelf);
	}

	[Fact]
	public void FixedLabelShowsItsTextShadowStaysGroundedSorterSetsTheQueue() {
		Fresh();
		UILabel label = new GameObject("Label").AddComponent<UILabel>();
		label.gameObject.AddComponent<GUIFixedLabel>().TEXT_KEY = "GAME_OVER";
		GameObject root = new GameObject("Bandit"), shadow = new GameObject("Shadow");
		shadow.transform.parent = root.transform;
		shadow.AddComponent<CharacterShadow>();
		GameObject flame = new GameObject("Flame");
		flame.AddComponent<ParticleSystem>();
		Material material = flame.AddComponent<Renderer>().sharedMaterial = new Material(null);
		flame.AddComponent<GUIParticleSorter>();
		Engine.Step();
		// The key GAME_OVER shows as "GAME OVER", and the particle sorter sets the flame's shared
		// material to render queue 3010.
		Assert.Equal("GAME OVER", label.text);
		Assert.Equal(3010, material.renderQueue);
		root.transform.position = new Vector3(2, 3, 1);
		Engine.Step();
		// With the parent at (2, 3, 1), the shadow keeps x and z but stays at height 0.01.
		Near(new Vector3(2, 0.01f, 1), shadow.transform.position);
	}

	[Fact]
	public void WorldParticlesPlayLoopAndMoveThenGo() {
		Fresh();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("Persistence");
		new GameObject("SceneManager").AddComponent<SceneManager>();
		SceneManager.GameSpeed = 1;
		Scenes.Install();
		WorldParticleManager world = new GameObject("World").AddComponent<WorldParticleManager>();
		Engine.Step();
		int done = 0;
		// The host's gunfire lasts 0.2 s.
		ParticleSystem shot = world.PlayParticleSystem(WorldParticleType.Gunfire, new Vector3(1, 0, 0), () => done++);
		ParticleSystem dirt = world.LoopParticleSystem(WorldParticleType.Dirt, Vector3.zero, 300, () => done++);
		ParticleSystem hit = world.TranslateParticleSystem(WorldParticleType.ItemHit, Vector3.zero, new Vector3(0, 0, 4), 400, () => done++);
		// Each of the three calls prints one [particles] line, and the gunfire starts at the
		// position it was given.
		Assert.Equal(3, Play.Count("[particles]"));
		Assert.Equal(new Vector3(1, 0, 0), shot.transform.position);
		// After 15 frames the gunfire is gone, the dirt still loops and the item hit is between z
		// 1 and 2 on its way to 4. Twelve frames later the other two are gone too, and each
		// callback has run once.
		Play.Frames(15);
		Assert.False(shot);
		Assert.True(dirt);
		Assert.InRange(hit.transform.position.z, 1, 2);
		Play.Frames(12);
		Assert.False(dirt);
		Assert.False(hit);
		Assert.Equal(3, done);
	}

	[Fact]
	public void ImageEffectOffWhenUnsupportedMakesItsMaterialOnce() {
		Fresh();
		Effect[] fx = new Effect[4];
		// There are four cases: index 0 has no shader, 1 has an unsupported shader, 2 has
		// everything supported, and 3 has a supported shader with image effects switched off. Only
		// index 2 stays enabled.
		for (int i = 0; i < 4; i++) {
			SystemInfo.supportsImageEffects = i < 3;
			fx[i] = new GameObject("Camera").AddComponent<Effect>();
			fx[i].shader = i == 0 ? null : new Shader { isSupported = i != 1 };
			Engine.Step();
		}
		SystemInfo.supportsImageEffects = true;
		Assert.Equal(new[] { false, false, true, false }, fx.Select(e => e.enabled));
		Material made = fx[2].Made;
		Assert.Same(made, fx[2].Made);
		Assert.Equal(HideFlags.HideAndDontSave, made.hideFlags);
		// Disabling the effect or deactivating its object destroys the material, and the next
		// access makes a new one.
		fx[2].enabled = false;
		Assert.False(made);
		fx[2].enabled = true;
		made = fx[2].Made;
		fx[2].gameObject.SetActive(false);
		Assert.False(made);
		fx[2].gameObject.SetActive(true);
		Assert.True(fx[2].Made && fx[2].Made != made);
	}
}
