/*
 * Runs the splash scene. Start sends session tracking, sets up the splash GUI and spawns an
 * Android prefab, then waits two frames before fading in. After the fade, the wrapper and
 * variable-manager objects are created unless objects with those names already exist. ToTitleScene
 * fades out first and then loads the title scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Splash : MonoBehaviour {

	public GameObject LEANPLUM_WRAPPER_PREFAB;
	public GameObject LEANPLUM_VARIABLES_PREFAB;
	public GameObject HOCKEYAPP_ANDROID_PREFAB;
	public GameObject HOCKEYAPP_IOS_PREFAB;

	static Splash instance = null;
	public static Splash Instance { 
		get { return instance; } 
	}

	static Action et;

	public void Awake () {
		if (!instance) {
			instance = this;
		}
	}

	public void Start () {
		FoxPlugin.sendStartSession();
		FoxPlugin.sendConversion("default");

		GUISplash.Instance.Init();
		Instantiate(HOCKEYAPP_ANDROID_PREFAB);

		StartCoroutine(waitForFrame(2));
	}

	IEnumerator waitForFrame (int num) {
		for (int i = 0; i < num; i++) {
			yield return null;
		}
		GUISplash.Instance.FadeIn(delegate () {
			if (GameObject.Find("Leanplum") == null) {
				// Named to match the Find check above, so a repeat run finds this object instead
				// of creating another.
				GameObject leanplum = (GameObject) GameObject.Instantiate(LEANPLUM_WRAPPER_PREFAB);
				leanplum.name = "Leanplum";
			}

			if (GameObject.Find("LeanplumVariableManager") == null) {
				GameObject variables = (GameObject) GameObject.Instantiate(LEANPLUM_VARIABLES_PREFAB);
				variables.name = "LeanplumVariableManager";
				LeanplumVariableManager.Instance.Init();
			}
		});
    }

    public void ToTitleScene () {
		GUISplash.Instance.FadeOut(delegate () {
			SceneManager.Instance.LoadScene("TitleScene");
		});
	}
}
