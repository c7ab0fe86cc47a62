/*
 * Base component for key-value saves on top of PlayerPrefs, logging each read, write and delete.
 * The setters only stage values, and Save flushes them to disk. Save also runs automatically when
 * the app pauses or quits. Subclasses supply Load to pull their own fields from the store.
 */
using UnityEngine;

public abstract class Persistence : MonoBehaviour {

	protected bool dirty = false;

	public virtual void Awake () {
		// Keeps the component alive across scene loads, so the stored values and the pause and
		// quit autosave last for the whole session.
		DontDestroyOnLoad(this);
	}

	public abstract void Load ();

	public void SetInt (string key, int value) {
		ConsoleLogger.Log("[PERSISTENCE] Setting {" + key + " : " + value + "}");
		PlayerPrefs.SetInt(key, value);
	}

	public void SetFloat (string key, float value) {
		ConsoleLogger.Log("[PERSISTENCE] Setting {" + key + " : " + value + "}");
		PlayerPrefs.SetFloat(key, value);
	}

	public void SetString (string key, string value) {
		ConsoleLogger.Log("[PERSISTENCE] Setting {" + key + " : " + value + "}");
		PlayerPrefs.SetString(key, value);
	}

	public int GetInt (string key) {
		// PlayerPrefs gives a default value for a missing key, so a missing key and a stored
		// default look the same here; use HasKey to tell them apart.
		int value = PlayerPrefs.GetInt(key);
		ConsoleLogger.Log("[PERSISTENCE] Getting {" + key + " : " + value + "}");
		return value;
	}

	public float GetFloat (string key) {
		float value = PlayerPrefs.GetFloat(key);
		ConsoleLogger.Log("[PERSISTENCE] Getting {" + key + " : " + value + "}");
		return value;
	}

	public string GetString (string key) {
		string value = PlayerPrefs.GetString(key);
		ConsoleLogger.Log("[PERSISTENCE] Getting {" + key + " : " + value + "}");
		return value;
	}

	public void Delete (string key) {
		ConsoleLogger.Log("[PERSISTENCE] Deleting {" + key + "}");
		PlayerPrefs.DeleteKey(key);
	}
	
	public bool HasKey (string key) {
		return PlayerPrefs.HasKey(key);
	}

	public void Save () {
		ConsoleLogger.Log("[PERSISTENCE] Saving to disk");
		PlayerPrefs.Save();
	}

	public void Nuke () {
		ConsoleLogger.Log("[PERSISTENCE] Deleting all");
		PlayerPrefs.DeleteAll();
	}

	public void OnApplicationPause (bool paused) {
		if (paused) {
			ConsoleLogger.Log("[PERSISTENCE] Pause autosave");
			Save();
		}
	}

	public void OnApplicationQuit () {
		ConsoleLogger.Log("[PERSISTENCE] Quit autosave");
		Save();
	}
}
