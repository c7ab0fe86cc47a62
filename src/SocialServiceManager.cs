/*
 * Entry point the game uses for social features, wrapping one SocialServiceInterface that is
 * created and initialized in Awake. Leaderboard requests name a LeaderboardType, which is mapped
 * to a board ID here. Without a service, the login check and login report success, posting reports
 * success without sending, and showing a board does nothing.
 */
using UnityEngine;
using System;

public class SocialServiceManager : MonoBehaviour {

	const string KILLS_LEADERBOARD_ID = "YOUR_KILLS_LEADERBOARD_ID";
	const string RATING_LEADERBOARD_ID = "YOUR_RATING_LEADERBOARD_ID";

	SocialServiceInterface socialService;
	public SocialServiceInterface SocialService { get { return socialService; } }

	static SocialServiceManager instance; 
	public static SocialServiceManager Instance { get { return instance; } }

	public void Awake () {
		if (!instance) {
			instance = this;
		}
		// Init must run before any other call; for Google Play, it activates the platform that
		// IsLoggedIn casts to.
		socialService = new GooglePlayInterface();
		if (socialService != null) {
			socialService.Init();
		}
	}

	public bool IsLoggedIn () {
		// Having no service counts as logged in, so callers can proceed.
		if (socialService == null) { return true; }
		return socialService.IsLoggedIn();
	}

	public void Login (Action onSuccess = null, Action onFailure = null) {
		if (socialService == null) {
			if (onSuccess != null) { onSuccess(); }
			return;
		}
		socialService.Login(onSuccess, onFailure);
	}

	/// <summary>
	/// An unmatched type posts nothing and invokes neither callback.
	/// </summary>
	public void PostToLeaderboard (LeaderboardType type, int score, Action onSuccess = null, Action onFailure = null) {
		if (socialService == null) {
			if (onSuccess != null) { onSuccess(); }
			return;
		}
		switch (type) {
		case LeaderboardType.Kills:
			socialService.PostToLeaderboard(KILLS_LEADERBOARD_ID, score, onSuccess, onFailure);
			break;
		case LeaderboardType.Rating:
			socialService.PostToLeaderboard(RATING_LEADERBOARD_ID, score, onSuccess, onFailure);
			break;
		default:
			break;
		}
	}

	public void ShowLeaderboard (LeaderboardType type) {
		if (socialService == null) { return; }
		switch (type) {
		case LeaderboardType.Kills:
			socialService.ShowLeaderboard(KILLS_LEADERBOARD_ID);
			break;
		case LeaderboardType.Rating:
			socialService.ShowLeaderboard(RATING_LEADERBOARD_ID);
			break;
		default:
			break;
		}
	}

	void showLeaderboardById (string id) {
		socialService.ShowLeaderboard(id);
	}
}
