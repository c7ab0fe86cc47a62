/*
 * Starts the game at the splash scene and runs its frames at 60 a second, turning each line
 * typed on standard input into what a person would do: tap, type TEXT, press NAME, pause,
 * resume, quit. The end of the input quits too. --prefs FILE keeps the player's data there.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program {
	static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
	static bool paused;

	public static void Main(string[] args) {
		int prefs = Array.IndexOf(args, "--prefs");
		if (prefs >= 0 && prefs + 1 < args.Length) {
			Engine.PrefsPath = args[prefs + 1];
		}
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) {
				commands.Enqueue(line.Trim());
			}
			commands.Enqueue("quit");
		}) { IsBackground = true }.Start();

		Scenes.Install();
		Engine.LoadScene(Scenes.SPLASH);
		Stopwatch clock = Stopwatch.StartNew();
		for (long frame = 0; !Engine.QuitRequested; frame++) {
			string command;
			while (commands.TryDequeue(out command)) {
				Run(command);
			}
			if (!paused) {
				Engine.Step();
			}
			int wait = (int)((frame + 1) * 1000 / 60 - clock.ElapsedMilliseconds);
			if (wait > 0) {
				Thread.Sleep(wait);
			}
		}
	}

	public static void Run(string command) {
		string verb = command.Split(' ')[0];
		string rest = command.Substring(verb.Length).Trim();
		switch (verb) {
		case "tap":
			Engine.Touch(TouchPhase.Began, new Vector2(Screen.width / 2, Screen.height / 2));
			Engine.Touch(TouchPhase.Ended, new Vector2(Screen.width / 2, Screen.height / 2));
			break;
		case "type":
			GameObject input = GameObject.Find("InputField");
			if (input != null) {
				input.GetComponent<UIInput>().value = rest.Replace("\\n", "\n");
			}
			break;
		case "press":
			GameObject button = GameObject.Find(rest);
			if (button != null) {
				Engine.SendMessage(button, "OnClick");
			}
			else {
				Console.WriteLine("[host] nothing called " + rest + " here");
			}
			break;
		case "pause":
		case "resume":
			paused = verb == "pause";
			Engine.Broadcast("OnApplicationPause", paused);
			break;
		case "quit":
			if (!Engine.QuitRequested) {
				Engine.Broadcast("OnApplicationQuit");
				Engine.QuitRequested = true;
			}
			break;
		case "":
			break;
		default:
			Console.WriteLine("[host] commands: tap, type TEXT, press NAME, pause, resume, quit");
			break;
		}
	}
}
