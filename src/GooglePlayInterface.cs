/*
 * Implements the social service contract on Google Play Games through Unity's Social API. Init
 * must run first, because it activates PlayGamesPlatform as Social.Active, and IsLoggedIn and
 * ShowLeaderboard cast Social.Active to that type. Login copies each authentication result into
 * the saved LoggedIn flag. Login and PostToLeaderboard both report their outcome through optional
 * callbacks.
 */
using UnityEngine;
using System;
using GooglePlayGames;

public class GooglePlayInterface : SocialServiceInterface {

	public override void Init () {
		PlayGamesPlatform.Activate();
	}

	public override void Login (Action onSuccess = null, Action onFailure = null) {
		Social.localUser.Authenticate(delegate (bool success) {
			if (success) {
				// The flag is written and saved only when it changes, so repeated logins with the
				// same result cause no extra disk writes.
				if (!ShootoutPersistence.Instance.LoggedIn) {
					ShootoutPersistence.Instance.LoggedIn = true;
					ShootoutPersistence.Instance.Save();
				}
                if (onSuccess != null) {
                    onSuccess();
                }
            } 
            else {
				if (ShootoutPersistence.Instance.LoggedIn) {
					ShootoutPersistence.Instance.LoggedIn = false;
					ShootoutPersistence.Instance.Save();
				}
                if (onFailure != null) {
                    onFailure();
                }
            }
		});
	}

	public override bool IsLoggedIn () {
		return ((PlayGamesPlatform) Social.Active).IsAuthenticated();
	}

	public override void PostToLeaderboard (string id, int score, Action onSuccess = null, Action onFailure = null) {
		Social.ReportScore(score, id, delegate (bool success) {
			if (success) {
				if (onSuccess != null) {
					onSuccess();
				}
			}
			else {
				if (onFailure != null) {
					onFailure();
				}
			}
		});
	}

	public override void ShowLeaderboard (string id) {
		((PlayGamesPlatform) Social.Active).ShowLeaderboardUI(id);
	}
}
