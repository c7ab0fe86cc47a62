/*
 * Sets up each scene and keeps global frame timing in static fields. Update derives the real delta
 * time and a game delta time scaled by GameSpeed, each in seconds and milliseconds, for other code
 * to read.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {

	const float BASE_FRAME_RATE = 60f;
	const float BASE_FRAME_MILLIS = 16.666668f;

	public GameObject PERSISTENCE_PREFAB;

	public static float ScreenWidth;
	public static float ScreenHeight;

	public static float GameSpeed = 1f;
	public static float Dt;
	public static float DtMs;
	public static float RtDt;
	public static float RtDtMs;

	public static float FrameDelayRate {
		// Frame length relative to a 60 fps frame. At 30 fps and speed 1, DtMs is about 33.3,
		// which gives 2.0; at 60 fps and speed 0.5, the result is 0.5.
		get { return DtMs / BASE_FRAME_MILLIS; }
	}

	static SceneManager instance;
	public static SceneManager Instance { get { return instance; } }

	public void Awake () {
		Application.targetFrameRate = 60;

		if (!instance) {
			instance = this;
		}

		ScreenWidth = Camera.main.pixelWidth;
		ScreenHeight = Camera.main.pixelHeight;
		ConsoleLogger.Log("[SCENE] Screen Resolution: " + ScreenWidth + "x" + ScreenHeight);

		// The persistence object outlives scene loads, so it is spawned only if no object named
		// Persistence exists yet.
		if (GameObject.Find("Persistence") == null) {
			GameObject persistence = (GameObject) GameObject.Instantiate(PERSISTENCE_PREFAB);
			persistence.name = "Persistence";
		}
	}

	public void LoadScene (int sceneIndex) {
		Resources.UnloadUnusedAssets();
		Application.LoadLevel(sceneIndex);
	}

	public void LoadScene (string sceneName) {
		Resources.UnloadUnusedAssets();
		Application.LoadLevel(sceneName);
	}

	public void Update () {
		RtDt = Time.deltaTime;
		RtDtMs = RtDt * 1000f;

		Dt = RtDt * GameSpeed;
		DtMs = Dt * 1000f;
	}

	public void SetSpeed (float speed) {
		GameSpeed = speed;
		ConsoleLogger.Log("[SCENE] Setting game speed: " + speed);
	}
}
