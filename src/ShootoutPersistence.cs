/*
 * Game-specific save data: nickname, best kill count, rating and login flag. Awake loads all four
 * values into fields. Each property setter writes the store and the field together, but the values
 * reach disk only on Save or on the base class autosave.
 */
using UnityEngine;

public class ShootoutPersistence : Persistence {

	const string KEY_NICKNAME = "nickname";
	const string KEY_MAX_KILLS = "maxKills";
	const string KEY_RATING = "rating";
	const string KEY_AUTHENTICATED = "authenticated";

	string nickname;
	int maxKills;
	int rating;
	int authenticated;

	public string Nickname {
		get { return nickname; }
		set { 
			SetString(KEY_NICKNAME, value);
			nickname = value;
		}
	}

	public int MaxKills { 
		get { return maxKills; } 
		set { 
			SetInt(KEY_MAX_KILLS, value);
			maxKills = value;
		}
	}

	public int Rating {
		get { return rating; }
		set { 
			SetInt(KEY_RATING, value);
			rating = value;
		}
	}

	public bool LoggedIn {
		// Stored as the int 1 or 0, because PlayerPrefs has no bool type.
		get { return (authenticated == 1); }
		set { 
			int intValue = (value) ? 1 : 0;
			SetInt(KEY_AUTHENTICATED, intValue);
			authenticated = intValue;
		}
	}

	static ShootoutPersistence instance;
	public static ShootoutPersistence Instance { get { return instance; } }

	public override void Awake () {
		base.Awake();
		if (!instance) {
			instance = this;
		}
		Load();
	}

	public override void Load () {
		nickname = GetString(KEY_NICKNAME);
		maxKills = GetInt(KEY_MAX_KILLS);
		rating = GetInt(KEY_RATING);
		authenticated = GetInt(KEY_AUTHENTICATED);
	}

	public bool NicknameSaved () {
		return HasKey(KEY_NICKNAME);
	}

	public bool TutorialCleared () {
		// The comparison is strict, so reaching exactly KILL_COUNT_INTRODUCE_RESURRECT kills does
		// not count as cleared.
		return (maxKills > RoundManager.Instance.KILL_COUNT_INTRODUCE_RESURRECT);
	}
}
