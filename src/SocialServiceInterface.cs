/*
 * Platform-neutral contract for login and leaderboards; callers pass optional callbacks that an
 * implementation invokes on success or failure.
 */
using UnityEngine;
using System;

public abstract class SocialServiceInterface {

	public abstract void Init ();
	public abstract void Login (Action onSuccess = null, Action onFailure = null);
	public abstract bool IsLoggedIn ();
	public abstract void PostToLeaderboard (string id, int score, Action onSuccess = null, Action onFailure = null);
	public abstract void ShowLeaderboard (string id);
}
