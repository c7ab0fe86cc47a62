/*
 * Runs the title screen. On first launch it sends the user to name input. Otherwise it spawns a
 * player and a random opponent, sets up the title GUI, and after two frames fades in and opens the
 * wall. When the wall opens, the display shows unless the intro was skipped. Firing hits the
 * opponent, and ToArcadeScene fades audio and screen before loading the arcade scene.
 */
using UnityEngine;
using System.Collections;

public class Title : MonoBehaviour {

	public GameObject[] CHARACTER_PREFABS;

	private TitleCharacter player;
	private TitleCharacter opponent;

	private TitleWall wall;

	private bool wallOpened;
	private bool shootable;
	private bool skipped;

	private static Title instance;

	public static Title Instance {
		get { 
			return instance; 
		}
	}

	// Use this for initialization
	public void Awake () {
		// Only the first Title to run Awake becomes the shared instance; any later one is not
		// registered.
		if (!instance) {
			instance = this;
		}
	}
	
	public void Start () {

		AudioManager.Instance.PlayBgm("Ambience", true, 0.15f, 0);

		//初回起動だったら、名前入力。
		if (!ShootoutPersistence.Instance.NicknameSaved ()) {
			ShowNameInput ();
			// Returning here skips character spawning and wall lookup, because the scene is being
			// replaced.
			return;
		}

		GenerateCharacter (true);
		GenerateCharacter (false);

		wall = GameObject.Find ("Wall").GetComponent<TitleWall> ();

		GUITitle.Instance.Init ();

		if (ShootoutPersistence.Instance.LoggedIn && !SocialServiceManager.Instance.IsLoggedIn ()) {
			SocialServiceManager.Instance.Login (null, null);
		}

		StartCoroutine(waitForFrame(2));

	}

	private IEnumerator waitForFrame(int num) {
		for (int i = 0; i < num; ++i) {
			yield return null;
		}
		GUITitle.Instance.FadeIn(OpenWall);
	}

	public void GenerateCharacter(bool player) {
		GameObject characterObj = null;
		TitleCharacter titleChara = null;
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;

		if (player) {
			characterObj = (GameObject)Instantiate (CHARACTER_PREFABS [0]);
			pos = new Vector3 (0f, 0.2f, 5f);
			rot = Quaternion.Euler (new Vector3 (0f, 180f, 0f));
			this.player = titleChara = characterObj.AddComponent<TitleCharacter> ();
			this.player.IS_PLAYER = true;
		} else {

			// Integer Random.Range excludes its upper bound, so the opponent never uses the
			// player's prefab at index 0; with 4 prefabs it picks index 1, 2 or 3.
			characterObj = (GameObject)Instantiate (CHARACTER_PREFABS [Random.Range (1, CHARACTER_PREFABS.Length)]);
			pos = new Vector3 (0f, 0f, -5f);
			rot = Quaternion.Euler (new Vector3 (0f, 0f, 0f));
			opponent = titleChara = characterObj.AddComponent<TitleCharacter> ();
			opponent.IS_PLAYER = false;
		}

		characterObj.transform.position = pos;
		characterObj.transform.rotation = rot;

		titleChara.Init ();
	}

	public void OnFire() {
		opponent.Hit ();
		GUITitle.Instance.HideDisplay ();
	}

	public bool IsShootable() {
		// Shooting needs OpenWall to have run and the GUI to not be waiting.
		return this.shootable && !GUITitle.Instance.Waiting;
	}

	public void Skip() {
		this.skipped = true;
	}

	public void OpenWall() {
		shootable = true;
		this.wall.Open ();
	}
	public bool IsWallOpened() {
		return this.wallOpened;
	}
	public void OnWallOpened() {
		this.wallOpened = true;
		// A Skip call made before the wall finishes opening keeps the display hidden.
		if (!this.skipped) {
			GUITitle.Instance.ShowDisplay ();
		}
	}

	public void ToArcadeScene() {
		AudioManager.Instance.FadeOutBgm (300, true);
		// The scene load runs only in the fade-out callback, after the 800 fade.
		GUITitle.Instance.FadeOut(800, delegate() {
			SceneManager.Instance.LoadScene("ArcadeScene");
		});
	}

	public void ShowNameInput() {
		SceneManager.Instance.LoadScene("NameInputScene");
	}

}
