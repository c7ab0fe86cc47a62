/*
 * The scenes and prefabs that Unity would load, built in code: what each holds, its settings, and
 * the wiring its scene file would carry (tweens' onFinished, buttons' onClick, the name input's
 * onChange). Art is a blank placeholder: empty objects, placeholder textures and materials.
 */
using System;
using UnityEngine;

public static class Scenes {
	public const string SPLASH = "SplashScene";
	public const string NAME_INPUT = "NameInputScene";
	public const string TITLE = "TitleScene";
	public const string ARCADE = "ArcadeScene";

	/// <summary>
	/// Prefabs made once by Install and read by Build on every scene load, so Install has to run
	/// before the first scene is built, as Program does before LoadScene(SPLASH).
	/// </summary>
	static GameObject persistence, leanplum, leanplumVariables, hockeyApp, player, healthBlock, rpcRelay;
	static GameObject[] standardCPUs, shieldCPUs, items;

	// Makes the prefabs and hands the scene builder to the engine.
	public static void Install() {
		// Clearing first keeps each scene name listed once if Install runs again.
		Engine.Scenes.Clear();
		Engine.Scenes.AddRange(new[] { SPLASH, NAME_INPUT, TITLE, ARCADE });
		// Build reads the prefab fields filled in below, and none of them is set until Install
		// returns.
		Engine.SceneBuilder = Build;

		persistence = Prefab("Persistence");
		persistence.AddComponent<ShootoutPersistence>();
		leanplum = Prefab("LeanplumWrapper");
		leanplumVariables = Prefab("LeanplumVariables");
		leanplumVariables.AddComponent<LeanplumVariableManager>();
		hockeyApp = Prefab("HockeyAppAndroid");

		// One particle prefab per name of each enum, at Prefabs/Particles/Attached/NAME or
		// Prefabs/Particles/World/NAME; a name present in both enums gets two prefabs with the
		// same lifetime.
		foreach (string kind in new[] { "Attached", "World" }) {
			foreach (string type in Enum.GetNames(kind == "World" ? typeof(WorldParticleType) : typeof(AttachedParticleType))) {
				ParticleSystem ps = Prefab(type, "Prefabs/Particles/" + kind + "/" + type).AddComponent<ParticleSystem>();
				// CharacterHit lives 0.6 s, Gunfire 0.2 s and every other type 0.4 s.
				ps.startLifetime = type == "CharacterHit" ? 0.6f : type == "Gunfire" ? 0.2f : 0.4f;
			}
		}

		// Title takes player, standardCPUs[0] and standardCPUs[1] in that order, so standardCPUs
		// must keep at least two entries; the arcade's RoundManager gets the whole arrays.
		player = Character("Gunslinger");
		standardCPUs = new[] { Character("Bandit"), Character("Outlaw") };
		shieldCPUs = new[] { Character("Shieldbearer") };

		healthBlock = Prefab("HealthBlock");
		healthBlock.AddComponent<UIWidget>();
		// The flame is a looping orange particle child of the health block, which GUIHealth
		// receives as HEALTH_BLOCK_PREFAB in the arcade.
		GameObject flame = Child("Flame", healthBlock);
		ParticleSystem fire = flame.AddComponent<ParticleSystem>();
		fire.loop = true;
		fire.startLifetime = 0.5f;
		fire.startColor = new Color(1, 0.5f, 0.1f, 1);
		flame.AddComponent<Renderer>().sharedMaterial = new Material(null) { name = "Flame" };
		flame.AddComponent<GUIParticleSorter>();

		GameObject healthPack = Prefab("HealthPack");
		Child("HitPoint", healthPack);
		healthPack.AddComponent<HealthPack>();
		// The health pack is the only entry in ITEM_PREFABS.
		items = new[] { healthPack };

		// This is the only prefab given a Resources path, here its own name. PhotonNetwork.Spawn
		// loads network copies by that name and reads their PhotonView at once, so the view must
		// be added here or spawning throws.
		rpcRelay = Prefab("RPCRelay", "RPCRelay");
		rpcRelay.AddComponent<PhotonView>();
		rpcRelay.AddComponent<RPCRelay>();
	}

	static GameObject Prefab(string name, string resourcePath = null) {
		return Engine.Asset(new GameObject(name), resourcePath);
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A gunman: the animator with its controller, the points its effects attach to, a shadow.
	static GameObject Character(string name) {
		GameObject root = Prefab(name);
		// Timed states give a length, an optional event at eventTime and the state named in exit.
		// For example, Shoot lasts 0.5 s, names Fire at 0.1 s and exits to Idle; Die lasts 0.8 s,
		// names GroundImpact at 0.5 s and ends in Dead. Every character prefab gets this same
		// table.
		root.AddComponent<Animator>().states = new[] {
			new AnimatorState { name = "Idle", number = 1, from = new[] { "Dead", "Block" } },
			new AnimatorState { name = "Shoot", number = 2, from = new[] { "Idle", "Block" }, length = 0.5f, eventTime = 0.1f, eventName = "Fire", exit = "Idle" },
			new AnimatorState { name = "Hit", number = 3, from = new[] { "Idle", "Shoot" } },
			new AnimatorState { name = "Die", number = 4, from = new[] { "Hit" }, length = 0.8f, eventTime = 0.5f, eventName = "GroundImpact", exit = "Dead" },
			new AnimatorState { name = "Dead", number = 5 },
			new AnimatorState { name = "Recover", number = 6, from = new[] { "Dead" }, length = 0.8f, exit = "Idle" },
			new AnimatorState { name = "Laugh", number = 7, from = new[] { "Idle" }, exit = "Idle" },
			new AnimatorState { name = "Block", number = 8, from = new[] { "Idle", "Dead" } },
			new AnimatorState { name = "ShieldHit", number = 9, from = new[] { "Block" } },
			new AnimatorState { name = "Deflect", number = 10, from = new[] { "ShieldHit" }, length = 0.4f, exit = "Block" },
		};
		// FirePoint sits 1.2 up and 0.5 forward of Body, HitPoint 1 up and DirtPoint at Body's
		// origin; Shadow hangs off the root, not off Body.
		GameObject body = Child("Body", root);
		Child("FirePoint", body).transform.localPosition = new Vector3(0, 1.2f, 0.5f);
		Child("HitPoint", body).transform.localPosition = new Vector3(0, 1, 0);
		Child("DirtPoint", body);
		Child("Shadow", root).AddComponent<CharacterShadow>();
		return root;
	}

	static void Build(string scene) {
		// Every scene, and any name not matched below, gets this camera at (0, 1.5, 9) and a
		// SceneManager; only the four known names add more.
		Camera camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 1.5f, 9);
		new GameObject("SceneManager").AddComponent<SceneManager>().PERSISTENCE_PREFAB = persistence;
		if (scene == SPLASH) {
			Splash splash = new GameObject("Splash").AddComponent<Splash>();
			splash.LEANPLUM_WRAPPER_PREFAB = leanplum;
			splash.LEANPLUM_VARIABLES_PREFAB = leanplumVariables;
			splash.HOCKEYAPP_ANDROID_PREFAB = hockeyApp;
			Fader(Child("GUISplash", Root()).AddComponent<GUISplash>().gameObject);
		}
		else if (scene == NAME_INPUT) {
			new GameObject("NameInput").AddComponent<NameInput>();
			GUINameInput gui = Child("GUINameInput", Root()).AddComponent<GUINameInput>();
			// Program's type command finds this object by the name InputField, so renaming it
			// breaks typed input. NotifyNameChange is added first and so runs before
			// NotifyNameInput on each change.
			UIInput input = Child("InputField", gui.gameObject).AddComponent<GUIStrictUIInput>();
			EventDelegate.Add(input.onChange, gui.NotifyNameChange);
			EventDelegate.Add(input.onChange, gui.NotifyNameInput);
			// The confirm handler lives on a component added to the button's own object after
			// Button returns. That is why the click handler is passed as null there and wired on
			// the next line.
			GUINameInputConfirmButton confirm = Button("ConfirmButton", gui.gameObject, null).gameObject.AddComponent<GUINameInputConfirmButton>();
			EventDelegate.Add(confirm.GetComponent<UIButton>().onClick, confirm.OnButtonPress);
			Fader(gui.gameObject);
		}
		else if (scene == TITLE) {
			Managers();
			Title title = new GameObject("Title").AddComponent<Title>();
			title.CHARACTER_PREFABS = new[] { player, standardCPUs[0], standardCPUs[1] };
			// The title wall opens in 500 ms, the arcade wall in 150.
			Wall().AddComponent<TitleWall>().OPEN_MS = 500;
			GameObject gui = Child("GUITitle", Root());
			gui.AddComponent<GUITitle>();
			Label("Label", Child("TapToShoot", gui).AddComponent<GUITapToShoot>().gameObject, "TAP_TO_SHOOT", 1, null);
			Fader(gui);
			PleaseWait(gui);
			Child("TitleLogo", gui);
			Child("Copyright", gui);
			GUITitleExternalLinks links = Child("ExternalLinks", gui).AddComponent<GUITitleExternalLinks>();
			Button("KillsLeaderboard", links.gameObject, links.OnPressedKillsLeaderboard);
			Button("RatingLeaderboard", links.gameObject, links.OnPressedRatingLeaderboard);
			Button("Review", links.gameObject, links.OnPressedReview);
		}
		else if (scene == ARCADE) {
			Arcade();
		}
	}

	static void Arcade() {
		Managers();
		new GameObject("AdManager").AddComponent<AdManager>();
		new GameObject("ViewManager").AddComponent<ViewManager>();
		PhotonManager photon = new GameObject("PhotonManager").AddComponent<PhotonManager>();
		photon.RPC_MANAGER_PREFAB = rpcRelay;
		photon.JOIN_RANDOM_RETRY_INTERVAL = 5000;
		photon.CONNECTION_RETRY_INTERVAL = 3000;
		photon.COOLDOWN_MATCH_END_MS = 5000;
		photon.COOLDOWN_MATCH_CANCELED_MS = 3000;
		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		game.GAME_MODE = GameManager.Mode.ARCADE;
		game.STAGE_TEXTURES = new[] { new Texture { name = "Noon" }, new Texture { name = "Dusk" }, new Texture { name = "Night" } };
		new GameObject("PlayerMananger").AddComponent<PlayerMananger>();
		new GameObject("WallManager").AddComponent<WallManager>();
		RoundManager rounds = new GameObject("RoundManager").AddComponent<RoundManager>();
		rounds.PLAYER_PREFAB = player;
		rounds.CPU_STANDARD_PREFABS = standardCPUs;
		rounds.CPU_SHIELD_PREFABS = shieldCPUs;
		rounds.ITEM_PREFABS = items;
		Wall wall = Wall().AddComponent<Wall>();
		wall.OPEN_MS = 150;
		wall.CLOSE_MS = 200;
		wall.DRAMATIC_CLOSE_MS = 600;
		Child("Backdrop", new GameObject("Terrain")).AddComponent<Renderer>().sharedMaterial = new Material(null) { name = "Backdrop" };

		GameObject gui = Child("GUIGame", Root());
		gui.AddComponent<GUIGame>();
		GUIReadyWarning ready = Child("ReadyWarning", gui).AddComponent<GUIReadyWarning>();
		// This label gets its text once, straight from TextLoader's GET_READY, not through a
		// GUIFixedLabel key; the other warnings' labels start empty.
		Label("Label", ready.gameObject, null, 1.5f, ready.OnShown).text = TextLoader.GetText("GET_READY");
		GUIChallengerWarning challenger = Child("ChallengerWarning", gui).AddComponent<GUIChallengerWarning>();
		Label("Label", challenger.gameObject, null, 1, challenger.OnShown);
		PleaseWait(gui);

		// The game-over panel fades in over 1 s and calls OnShown at the end. Its buttons are
		// wired after game exists, since BackToTitle belongs to the GameManager made above.
		GUIGameOver over = Child("GameOver", gui).AddComponent<GUIGameOver>();
		Tween(over.gameObject, 1, over.OnShown);
		GameObject result = Child("Result", over.gameObject);
		foreach (string name in new[] { "GameOverLabel", "TotalKillsLabel", "NetworkedKillsLabel", "BestKillsLabel" }) {
			Child(name, result).AddComponent<UILabel>();
		}
		Button("RetryButton", over.gameObject, over.OnPressedRetry);
		Button("BackToTitle", over.gameObject, game.BackToTitle);
		GUIGameExternalLinks links = Child("ExternalLinks", over.gameObject).AddComponent<GUIGameExternalLinks>();
		Button("KillsLeaderboard", links.gameObject, links.OnPressedKillsLeaderboard);
		Button("RatingLeaderboard", links.gameObject, links.OnPressedRatingLeaderboard);
		Button("Review", links.gameObject, links.OnPressedReview);

		GUINetworkMatchCancel cancel = Child("NetworkMatchCancel", gui).AddComponent<GUINetworkMatchCancel>();
		Label("Label", cancel.gameObject, null, 1.5f, cancel.OnShown);
		foreach (string side in new[] { "Opponent", "Player" }) {
			GUIReactionTime time = Child("ReactionTime" + side, gui).AddComponent<GUIReactionTime>();
			Label("Label", time.gameObject, null, 1, time.OnShown);
			GUINetworkPlayerInfo info = Child("NetworkPlayerInfo" + side, gui).AddComponent<GUINetworkPlayerInfo>();
			// Only the player's info panel is the trigger. Each side's panel fades its Background
			// over 2 s and then calls that panel's OnShown.
			info.IS_TRIGGER = side == "Player";
			GameObject background = Child("Background", info.gameObject);
			Tween(background, 2, info.OnShown);
			foreach (string name in new[] { "Name", "RatingNum", "Title" }) {
				Child(name, background).AddComponent<UILabel>();
			}
		}
		Child("Health", gui).AddComponent<GUIHealth>().HEALTH_BLOCK_PREFAB = healthBlock;
		// The kill counter's label fades in over 0.3 s and has no finish callback.
		Label("Label", Child("KillCounter", gui).AddComponent<GUIKillCounter>().gameObject, null, 0.3f, null);
		GameObject rating = Child("Rating", gui);
		rating.AddComponent<GUIRating>();
		Child("Bar", rating).AddComponent<UIProgressBar>();
		Label("Label", Child("RatingTitle", rating), null, 0.5f, null);
		// RatingScore's label has no tween, unlike RatingTitle's 0.5 s one.
		Child("Label", Child("RatingScore", rating)).AddComponent<UILabel>();
		Child("RoomName", gui).AddComponent<UILabel>().gameObject.AddComponent<GUIRoomNameLabel>();
		Fader(gui);
	}

	// What the title and the arcade share.
	static void Managers() {
		new GameObject("AudioManager").AddComponent<AudioManager>();
		// Title and arcade both touch in 3D mode and get only the attached particle manager; no
		// scene here makes a world particle manager.
		new GameObject("TouchManager").AddComponent<TouchManager>().TOUCH_MODE = TouchManager.TouchMode.TOUCH_MODE_3D;
		new GameObject("AttachedParticleManager").AddComponent<AttachedParticleManager>().ROOT_TYPE = ParticleManager.ParticleRootType.ATTACHED;
		new GameObject("SocialServiceManager").AddComponent<SocialServiceManager>();
	}

	// The UI root, with its own camera.
	static GameObject Root() {
		// Each call makes a new root, so every UI scene has its own, with a child camera named
		// Camera apart from Main Camera.
		GameObject root = new GameObject("NGUIRoot");
		Child("Camera", root).AddComponent<Camera>();
		return root;
	}

	static void PleaseWait(GameObject gui) {
		Label("Label", Child("PleaseWait", gui).AddComponent<GUIPleaseWait>().gameObject, "PLEASE_WAIT", 1, null);
	}

	static GameObject Wall() {
		GameObject wall = new GameObject("Wall");
		// The wall stays at the origin, so these world positions equal the sides' local ones: Left
		// at x 1.5, Right at x -1.5.
		Child("Left", wall).transform.position = new Vector3(1.5f, 0.2f, 0);
		Child("Right", wall).transform.position = new Vector3(-1.5f, 0.2f, 0);
		return wall;
	}

	static void Fader(GameObject gui) {
		GameObject fader = Child("ScreenFader", gui);
		// A FADE_MS of 500 matches the fader tween's 0.5 s duration.
		fader.AddComponent<GUIScreenFader>().FADE_MS = 500;
		Tween(fader, 0.5f, null);
	}

	static TweenAlpha Tween(GameObject go, float seconds, EventDelegate.Callback onFinished) {
		TweenAlpha tween = go.AddComponent<TweenAlpha>();
		// The tween is left disabled so it stays at rest until PlayForward or PlayReverse enables
		// it.
		tween.enabled = false;
		tween.duration = seconds;
		// A null callback is kept out of the list, because the stub's Execute would call it and
		// throw when the tween finishes.
		if (onFinished != null) {
			EventDelegate.Add(tween.onFinished, onFinished);
		}
		return tween;
	}

	// A label that fades in, showing the text of its key when it has one.
	static UILabel Label(string name, GameObject parent, string textKey, float seconds, EventDelegate.Callback onShown) {
		GameObject label = Child(name, parent);
		UILabel text = label.AddComponent<UILabel>();
		if (textKey != null) {
			label.AddComponent<GUIFixedLabel>().TEXT_KEY = textKey;
		}
		Tween(label, seconds, onShown);
		return text;
	}

	static UIButton Button(string name, GameObject parent, EventDelegate.Callback onClick) {
		GameObject button = Child(name, parent);
		Child("Icon", button).AddComponent<UISprite>();
		UIButton b = button.AddComponent<UIButton>();
		// As in Tween, a null handler stays out of onClick; callers pass null when they wire their
		// own handler afterwards.
		if (onClick != null) {
			EventDelegate.Add(b.onClick, onClick);
		}
		return b;
	}
}
