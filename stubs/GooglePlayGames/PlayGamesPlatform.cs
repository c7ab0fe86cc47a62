/*
 * Stand-in for Google Play Games' platform, a sign-in and leaderboard service that can't be had
 * here. Activate makes it Social.Active, once a run (Engine.Reset, a new start, clears it); signing
 * in always succeeds; each board keeps the scores reported to it in this run, and showing a board
 * prints them, best first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();
		bool authenticated;

		public static PlayGamesPlatform Activate() {
			if (!(Social.Active is PlayGamesPlatform)) {
				Social.Active = new PlayGamesPlatform();
			}
			return (PlayGamesPlatform)Social.Active;
		}

		public ILocalUser localUser { get { return this; } }

		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			Console.WriteLine("[play games] signed in");
			callback(true);
		}

		public bool IsAuthenticated() {
			return authenticated;
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			if (!boards.ContainsKey(board)) {
				boards[board] = new List<long>();
			}
			boards[board].Add(score);
			Console.WriteLine("[play games] score " + score + " posted to " + board);
			callback(true);
		}

		public void ShowLeaderboardUI(string board) {
			List<long> scores;
			boards.TryGetValue(board, out scores);
			Console.WriteLine("[play games] leaderboard " + board + ": " + string.Join(", ", (scores ?? new List<long>()).OrderByDescending(s => s)));
		}
	}
}
