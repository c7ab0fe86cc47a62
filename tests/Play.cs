/*
 * Runs the game as the host does, through its scene builders, with frames stepped at a fixed
 * 1/60 s and touches fed in; and reads what the game printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {
	static StringWriter output;

	// Online play, once the tutorial is cleared, goes through a relay on a port of the tests' own.
	static Play() {
		if (Environment.GetEnvironmentVariable("SHOOTOUT_RELAY_PORT") == null) {
			Environment.SetEnvironmentVariable("SHOOTOUT_RELAY_PORT", FreePort().ToString());
		}
	}

	// A loopback port that nothing listens on now.
	public static int FreePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	// A new start of the game from the splash scene, with these player prefs lines
	// ("key\ttype\tvalue"), and no errors left from the last test.
	public static void Boot(params string[] prefs) {
		Engine.PrefsPath = Path.GetTempFileName();
		File.WriteAllLines(Engine.PrefsPath, prefs);
		Restart();
	}

	// Starts the game again, as a new run of the program with the same prefs file.
	public static void Restart() {
		Engine.Reset();
		Listen();
		Scenes.Install();
		Engine.LoadScene(Scenes.SPLASH);
	}

	// Boots a player with a name (and the given kills and rating) and plays to the arcade.
	public static void ToArcade(int maxKills = 0, int rating = 0) {
		Boot("nickname\tstring\tBob", "maxKills\tint\t" + maxKills, "rating\tint\t" + rating);
		Until(() => Printed("TAP TO SHOOT"));
		Tap();
		Until(() => Engine.Scene == Scenes.ARCADE);
		Frames(1);
	}

	public static void Listen() {
		output = new StringWriter();
		Console.SetOut(output);
	}

	public static string Output { get { return output.ToString(); } }

	public static bool Printed(string text) {
		return output.ToString().Contains(text);
	}

	public static int Count(string text) {
		return output.ToString().Split('\n').Count(l => l.Contains(text));
	}

	public static void Frames(int n) {
		for (int i = 0; i < n; i++) {
			Engine.Step();
		}
	}

	// Steps until the condition holds; fails past the limit or on a script error.
	public static void Until(Func<bool> condition, int maxFrames = 3000) {
		for (int i = 0; !condition(); i++) {
			Assert.True(i < maxFrames, "timed out:\n" + output);
			Engine.Step();
			Assert.Empty(Engine.Errors);
		}
	}

	// Steps frames, giving the relay's threads time, until the condition holds.
	public static void Wait(Func<bool> condition) {
		Until(() => {
			Thread.Sleep(1);
			return condition();
		});
	}

	public static void Tap() {
		Engine.Touch(TouchPhase.Began, new Vector2(360, 640));
		Engine.Touch(TouchPhase.Ended, new Vector2(360, 640));
	}
}
