/*
 * The rules the rounds rest on: touch states, the wall's timing, who can be shot, the sound
 * channels, and the rating bar across level boundaries.
 */
using UnityEngine;
using Xunit;

public class RoundRuleTests {
	/// <summary>
	/// Feeds the same touch phase at x for the given number of frames and steps the engine once
	/// after each; with frames 0 the loop never runs, so nothing is fed and nothing stepped.
	/// </summary>
	static void Touch(TouchPhase phase, float x, int frames = 1) {
		for (int i = 0; i < frames; i++) {
			Engine.Touch(phase, new Vector2(x, 0));
			Engine.Step();
		}
	}

	[Fact]
	public void TouchStatesFollowTimeAndDistance() {
		// No scene is loaded here: after Engine.Reset the test makes by hand only the cameras,
		// Persistence, SceneManager and the TouchManager it checks.
		Engine.Reset();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("NGUIRoot").AddComponent<Camera>();
		new GameObject("Persistence");
		new GameObject("SceneManager").AddComponent<SceneManager>();
		TouchManager touch = new GameObject("TouchManager").AddComponent<TouchManager>();
		Touch(TouchPhase.Began, 0);
		Assert.True(touch.Pressed);
		Touch(TouchPhase.Ended, 0);
		Assert.True(touch.PressReleased);
		// Still for 200 ms is a hold; a move past the threshold after it is a drag, kept when the
		// finger comes back.
		Touch(TouchPhase.Began, 0);
		// The began frame and five still frames make six frames, 100 ms at 1/60 s, short of a
		// hold; six more reach twelve frames, 200 ms, where Holding is expected.
		Touch(TouchPhase.Stationary, 0, 5);
		Assert.True(touch.PreHoldPressing);
		Touch(TouchPhase.Stationary, 0, 6);
		Assert.True(touch.Holding);
		Touch(TouchPhase.Moved, 100);
		Assert.True(touch.Dragging);
		Touch(TouchPhase.Moved, 10);
		Assert.True(touch.Dragging);
		Touch(TouchPhase.Ended, 10);
		Assert.True(touch.DragReleased && touch.Released);
		// With 0 frames the helper feeds nothing, so the bare Step after it is a frame with no
		// touch, and Released is expected to have cleared by then.
		Touch(TouchPhase.Ended, 10, 0);
		Engine.Step();
		Assert.False(touch.Released);
		// A quick move is a swipe, then a drag after the swipe.
		Touch(TouchPhase.Began, 0);
		// A 100 px move to the right in the frame after the press counts as a swipe, with x
		// direction 1, unlike the move of 100 that came after a hold and counted as a drag.
		Touch(TouchPhase.Moved, 100);
		Assert.True(touch.Swiped);
		Assert.Equal(1, touch.SwipeDirection.x);
		Touch(TouchPhase.Moved, 200);
		Assert.True(touch.PostSwipeDragging);
		Touch(TouchPhase.Ended, 200);
		Assert.False(touch.Released);
	}

	[Fact]
	public void WallOpensAfterARandomWaitOrOnTheFixedTimes() {
		Play.ToArcade();
		int frames = 0;
		Play.Until(() => GameManager.Instance.IsUpdatable());
		// The ++frames > 0 part is always true and only counts the checks; 150 to 301 of them is
		// about 2.5 to 5 s at 1/60 s.
		Play.Until(() => ++frames > 0 && WallManager.Instance.IsOpen());
		Assert.InRange(frames, 150, 301);
		Play.Tap();
		Play.Until(() => !GameManager.Instance.IsUpdatable());
		// Set once the round has ended; the next wall is expected to open at the first entry, 500
		// ms, about 30 frames (29 to 33 allows for rounding), and the list to be null after that
		// one opening.
		WallManager.Instance.FixedTimes = new[] { 500, 1000 };
		frames = 0;
		Play.Until(() => GameManager.Instance.IsUpdatable());
		Play.Until(() => ++frames > 0 && WallManager.Instance.IsOpen());
		Assert.InRange(frames, 29, 33);
		Assert.Equal(1, WallManager.Instance.OpenCount());
		Assert.Null(WallManager.Instance.FixedTimes);
	}

	[Fact]
	public void WhoCanBeShot() {
		Play.ToArcade();
		Play.Until(() => WallManager.Instance.IsOpen());
		// A "(Clone)" suffix is the name Unity gives an instantiated prefab.
		PlayerCharacter player = GameObject.Find("Gunslinger(Clone)").GetComponent<PlayerCharacter>();
		Play.Tap();
		Play.Frames(1);
		// A shooter is hit only by a strictly faster shot; a CPU also by an equal one.
		Assert.False(player.IsShootable(player.ReactionMs));
		Assert.True(player.IsShootable(player.ReactionMs - 1));
		// The second READY_WARNING is the next round's; a frame more lets its CPU appear, which
		// may be either of two prefabs.
		Play.Until(() => Play.Count("-> READY_WARNING") == 2);
		Play.Frames(1);
		CPUCharacter cpu = (GameObject.Find("Bandit(Clone)") ?? GameObject.Find("Outlaw(Clone)")).GetComponent<CPUCharacter>();
		// Before its shot, the CPU can be hit by any time, even 10000 ms; after it, by an equal
		// time but not one millisecond slower.
		Assert.True(cpu.IsShootable(10000));
		Play.Until(() => Play.Printed(cpu.name + "] Shoot"));
		Assert.True(cpu.IsShootable(cpu.ReactionMs));
		Assert.False(cpu.IsShootable(cpu.ReactionMs + 1));
		cpu.Destroy();
		// A shield CPU, made directly, cannot be hit even by 10000 ms.
		RoundManager.Instance.GenerateCharacter(CharacterControlType.CPU, CPUType.SHIELD);
		Assert.False(GameObject.Find("Shieldbearer(Clone)").GetComponent<CPUShield>().IsShootable(10000));
	}

	[Fact]
	public void SoundsReuseAStoppedChannelElseTheOldest() {
		Engine.Reset();
		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		// With channels 0 to 2 all playing, the fourth sound takes channel 0, the oldest.
		Assert.Equal(0, audio.PlaySfx("NewChallenger"));
		Assert.Equal(1, audio.PlaySfx("Thud"));
		Assert.Equal(2, audio.PlaySfx("NewChallenger"));
		Assert.Equal(0, audio.PlaySfx("Gunfire"));
		Play.Frames(30);
		// After 30 frames a stopped channel is expected, and channel 1 is the one taken.
		Assert.Equal(1, audio.PlaySfx("Gunfire"));
	}

	[Fact]
	public void RatingBarCrossesLevelsUpAndDown() {
		// The bar values fit the rating's place in its band: 40 in 16 to 48 is 24/32, 0.75; 90 in
		// 80 to 112 is 10/32, 0.3125; 50 in 48 to 80 is 2/32, 0.0625; 120 frames let the bar move
		// between them.
		Play.ToArcade(rating: 40);
		UIProgressBar bar = GameObject.Find("Bar").GetComponent<UIProgressBar>();
		Assert.Equal(0.75f, bar.value);
		ShootoutPersistence.Instance.Rating = 90;
		Play.Frames(120);
		Assert.Equal(0.3125f, bar.value, 3);
		Assert.True(Play.Printed("[label RatingTitle/Label] Drifter") && Play.Printed("[label RatingTitle/Label] Cowpoke"));
		Assert.True(Play.Printed("[label RatingScore/Label] 90"));
		ShootoutPersistence.Instance.Rating = 50;
		Play.Frames(120);
		Assert.Equal(0.0625f, bar.value, 3);
		Assert.Equal(2, Play.Count("[label RatingTitle/Label] Drifter"));
	}
}
