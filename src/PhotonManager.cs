/*
 * Runs online matchmaking for two-player matches over Photon, combining a per-frame Update with
 * Photon callbacks. After connecting, a lobby join triggers a random room join; if no room is
 * found, this player creates a two-slot room and waits as master, locking the room once an
 * opponent arrives. Update retries lost connections and stalled searches on timers counted in real
 * milliseconds. After a match, a cooldown delays the return to the queue. The master keeps its
 * room and owns the RPC relay, while the client leaves its room.
 */
using UnityEngine;
using System;

public class PhotonManager : MonoBehaviour {

	public GameObject RPC_MANAGER_PREFAB;
	public float JOIN_RANDOM_RETRY_INTERVAL;
	public float CONNECTION_RETRY_INTERVAL;
	public float COOLDOWN_MATCH_END_MS;
	public float COOLDOWN_MATCH_CANCELED_MS;
	public bool FORCE_OFFLINE;

	/// <summary>
	/// Mostly used for logging; Update also reads it so that it won't start a random join while a
	/// join or a leave is still pending.
	/// </summary>
	enum State {
		DISCONNECTED,
		CONNECTING,
		CONNECTED,

		CREATING_ROOM,
		JOINING_ROOM,
		JOINING_RANDOM_ROOM,
		WAITING_MASTER,
		READY_MASTER,
		READY_CLIENT,
		LEAVING_ROOM
	}
	State state;
	
	RPCRelay rpcRelay;
	public RPCRelay RpcRelay { get { return rpcRelay; } set { rpcRelay = value; } }

	public class OpponentInfo {
		public string Name;
		public int Rating;
		public OpponentInfo (string name, int rating) { Name = name; Rating = rating; }
	}
	OpponentInfo currentOpponent;
	public OpponentInfo CurrentOpponent { get { return currentOpponent; } }

	/// <summary>
	/// Millisecond accumulators for the retry timers in Update. Each resets to 0 when its interval
	/// fires; the join timer also resets when a room fills or empties.
	/// </summary>
	float joinRandomRetryMsElapsed = 0f;
	float connectionRetryMsElapsed = 0f;

	/// <summary>
	/// Set by cooldown(). While coolingDown is true, Update skips every reconnect and matchmaking
	/// retry.
	/// </summary>
	float cooldownMs;
	float cooldownMsElapsed;
	bool coolingDown = false;
	public bool CoolingDown { get { return coolingDown; } }

	bool initialized = false;

	static PhotonManager instance = null;
	public static PhotonManager Instance { 
		get { return instance; } 
	}

	public void Awake () {
		if (!instance) {
			instance = this;
		}
	}

	public void Init () {
		// With FORCE_OFFLINE set, nothing connects and initialized stays false, so Update and
		// resume-from-pause do nothing.
		if (FORCE_OFFLINE) { return; }
		Connect();
		initialized = true;
	}

	public void Update () {
		if (FORCE_OFFLINE) { return; }
		if (!initialized) { return; }
		if (GameManager.Instance.IsGameOver()) { return; }
		
		// The cooldown counts RtDtMs, which is real time and not scaled by game speed; for
		// example, a 3000 ms cooldown at 60 fps ends after about 180 frames. When it ends, the
		// master reopens the room it kept, and the client, which has already left its room, starts
		// a random join.
		if (coolingDown) {
			cooldownMsElapsed += SceneManager.RtDtMs;
			if (cooldownMsElapsed >= cooldownMs) {
				ConsoleLogger.Log("[PHOTON] Cooldown over");
				coolingDown = false;
				if (PhotonNetwork.isMasterClient) {
					unlockRoom();
				}
				else {
					JoinRandomRoom();
				}
				cooldownMsElapsed = 0f;
			}
		}
		else if (!coolingDown) {
			// A reconnect is tried once per CONNECTION_RETRY_INTERVAL ms, and skipped while the
			// device reports no network; the timer resets in both cases.
			if (PhotonNetwork.connectionState == ConnectionState.Disconnected) {
				connectionRetryMsElapsed += SceneManager.RtDtMs;
				if (connectionRetryMsElapsed >= CONNECTION_RETRY_INTERVAL) {
					ConsoleLogger.Log("[PHOTON] Application.internetReachability: " + Application.internetReachability);
					if (Application.internetReachability == NetworkReachability.NotReachable) {
						ConsoleLogger.Log("[PHOTON] NOT retrying connect to server; no network reachability");
					}
					else {
						ConsoleLogger.Log("[PHOTON] Retrying connect to server");
						Connect();
					}
					connectionRetryMsElapsed = 0f;
				}
			}
			else if (PhotonNetwork.room != null) {
				// A master alone in its room outside a match reopens the room. If nobody joins
				// within JOIN_RANDOM_RETRY_INTERVAL ms, it leaves the room so that later passes
				// search random rooms again.
				if (PhotonNetwork.isMasterClient && 
					PhotonNetwork.room.playerCount < 2 && 
					!GameManager.Instance.IsPostMatch() &&
					!GameManager.Instance.IsCancelingNetworkMatch()) {
					if (isLocked()) {
						unlockRoom();
					}
					joinRandomRetryMsElapsed += SceneManager.RtDtMs;
					if (joinRandomRetryMsElapsed >= JOIN_RANDOM_RETRY_INTERVAL) {
						ConsoleLogger.Log("[PHOTON] Retrying random join (closing current room)");
						LeaveRoom();
						joinRandomRetryMsElapsed = 0f;
					}
				}
			}
			else { 
				// When not in a room, retry a random join once per interval, unless a join or a
				// leave is already pending.
				joinRandomRetryMsElapsed += SceneManager.RtDtMs;
				if (joinRandomRetryMsElapsed >= JOIN_RANDOM_RETRY_INTERVAL) {
					ConsoleLogger.Log("[PHOTON] Retrying random join (was not in room)");
					if ((state != State.JOINING_RANDOM_ROOM) && (state != State.LEAVING_ROOM)) {
						JoinRandomRoom();
					}
					joinRandomRetryMsElapsed = 0f;
				}
			}
		}
	}

	public void OnApplicationPause (bool paused) {
		if (paused) {
			// Pausing during a networked, penalizable match counts as leaving it. A network error
			// is reported, and when an opponent is known, the rating is recomputed against that
			// opponent's rating with false as the outcome and saved immediately. The connection is
			// then dropped.
			if (PhotonNetwork.connectionState != ConnectionState.Disconnected) {
				if (RoundManager.Instance.IsNetworkedMatch() && GameManager.Instance.IsNetworkPenalizable()) {
					KPIValues.SendNetworkError(true, DisconnectCause.Exception);
					if (currentOpponent != null) {
						int newRating = Elo.CalculateNewRating(ShootoutPersistence.Instance.Rating, currentOpponent.Rating, false);
						ShootoutPersistence.Instance.Rating = newRating;
						ShootoutPersistence.Instance.Save();
					}
				}
				Disconnect();
			}
		}
		else {
			// On resume, reconnect only if Init has run and the game is not over.
			if (initialized && !GameManager.Instance.IsGameOver()) {
				Connect();
			}
		}
	}

	void changeState (State state) {
		ConsoleLogger.Log("[PHOTON] Photon State: " + this.state + " -> " + state);
		this.state = state;
	}

	/// <summary>
	/// Tears down in order: the master destroys the networked relay while still in the room, then
	/// the room is left, then the connection is dropped. The opponent info is cleared last.
	/// </summary>
	public void Cleanup () {
		if (PhotonNetwork.isMasterClient) {
			DestroyRpcRelay();
		}
		if (PhotonNetwork.room != null) {
			LeaveRoom();
		}
		if (PhotonNetwork.connected) {
			Disconnect();
		}
		currentOpponent = null;
	}

	public void DestroyRpcRelay () {
		if (rpcRelay != null) {
			PhotonNetwork.Destroy(rpcRelay.gameObject);
		}
	}

	public void Connect () {
		changeState(State.CONNECTING);
		PhotonNetwork.ConnectUsingSettings("v1.0.0");
	}

	public void Disconnect () {
		PhotonNetwork.Disconnect();
	}

	public void CreateRoom () {
		CreateRoom("ROOM_" + Guid.NewGuid().ToString());
	}

	public void CreateRoom (string roomName) {
		// Ignored while disconnected or disconnecting; the retry timers in Update recover later.
		if ((PhotonNetwork.connectionState == ConnectionState.Disconnected) || (PhotonNetwork.connectionState == ConnectionState.Disconnecting)) {
			return;
		}
		changeState(State.CREATING_ROOM);
		PhotonNetwork.CreateRoom(roomName, new RoomOptions() { isVisible = true, isOpen = true, maxPlayers = 2 }, null);
	}

	public void JoinRoom (string roomName) {
		changeState(State.JOINING_ROOM);
		PhotonNetwork.JoinRoom(roomName);
	}

	public void JoinRandomRoom () {
		if ((PhotonNetwork.connectionState == ConnectionState.Disconnected) || (PhotonNetwork.connectionState == ConnectionState.Disconnecting)) {
			return;
		}
		changeState(State.JOINING_RANDOM_ROOM);
		PhotonNetwork.JoinRandomRoom();
	}

	public void LeaveRoom () {
		if (PhotonNetwork.room == null) {
			return;
		}
		changeState(State.LEAVING_ROOM);
		PhotonNetwork.LeaveRoom();
	}

	public void OnConnectedToPhoton () {
		changeState(State.CONNECTED);
		PhotonNetwork.playerName = ShootoutPersistence.Instance.Nickname;
	}

	public void OnDisconnectedFromPhoton () {
		changeState(State.DISCONNECTED);
	}

	public void OnJoinedLobby () {
		if (!coolingDown) {
			JoinRandomRoom();
		}
	}

	public void OnCreatedRoom () {
		ConsoleLogger.Log("[PHOTON] Created room: " + PhotonNetwork.room.name);
		changeState(State.WAITING_MASTER);
	}

	public void OnPhotonRandomJoinFailed () {
		ConsoleLogger.Log("[PHOTON] No random room found; creating");
		// No open room was found, so this player hosts one and becomes master.
		CreateRoom();
	}

	public void OnJoinedRoom () {
		ConsoleLogger.Log("[PHOTON] Joined room: " + PhotonNetwork.room.name);
		// The master waits for OnPhotonPlayerConnected instead; only a joining client becomes
		// ready here.
		if (!PhotonNetwork.isMasterClient) {
			changeState(State.READY_CLIENT);
			GameManager.Instance.NotifyRoomFilled(true);
			
			joinRandomRetryMsElapsed = 0f;
		}
	}

	public void OnLeftRoom () {
		ConsoleLogger.Log("[PHOTON] Left room");
		GameManager.Instance.NotifyRoomFilled(false);
		joinRandomRetryMsElapsed = 0f;
	}

	public void OnPhotonPlayerConnected (PhotonPlayer player) {
		ConsoleLogger.Log("[PHOTON] " + player.name + " connected");
		if (PhotonNetwork.isMasterClient) {
			changeState(State.READY_MASTER);
			GameManager.Instance.NotifyRoomFilled(true);
			
			joinRandomRetryMsElapsed = 0f;
			// Closing and hiding the full room stops random joins from finding it.
			lockRoom();
		}
	}

	public void OnPhotonPlayerDisconnected (PhotonPlayer player) {
		ConsoleLogger.Log("[PHOTON] " + player.name + " disconnected");
		if (PhotonNetwork.isMasterClient) {
			// Back to waiting; Update sees playerCount below 2 and reopens the room.
			changeState(State.WAITING_MASTER);
			GameManager.Instance.NotifyRoomFilled(false);
			
			joinRandomRetryMsElapsed = 0f;
		}
		else {
			// The remaining client is expected to have become master; if it has not, everything is
			// torn down.
			ConsoleLogger.LogError("[PHOTON] WEIRD ISSUE: CLIENT DID NOT BECOME MASTER AFTER MASTER LEFT");
			Cleanup();
		}
	}

	public void OnFailedToConnectToPhoton (DisconnectCause cause) {
		ConsoleLogger.Log("[PHOTON] Could not connect to server (" + cause + ")");
		KPIValues.SendNetworkError(false, cause);
	}

	public void OnConnectionFail (DisconnectCause cause) {
		ConsoleLogger.Log("[PHOTON] Lost connection to server (" + cause + ")");
		KPIValues.SendNetworkError(false, cause);
	}

	public void OnPhotonCreateRoomFailed () {
		ConsoleLogger.LogError("[PHOTON] CREATE ROOM FAILED!!!!");
		Cleanup();
	}

	public void OnPhotonJoinRoomFailed () {
		ConsoleLogger.LogError("[PHOTON] JOIN ROOM FAILED!!!!");
		Cleanup();
	}

	public void GenerateRPCRelayManager () {
		object[] instantiationData = new object[]{ 
			ShootoutPersistence.Instance.Nickname,
			ShootoutPersistence.Instance.Rating
		};
		// The relay is spawned over the network with this player's nickname at index 0 and rating
		// at index 1, which RPCRelay.OnPhotonInstantiate reads back. The old relay is destroyed
		// afterward, while rpcRelay still points to it, and only then is the reference replaced.
		GameObject rpcRelayGameObject = PhotonNetwork.Instantiate(RPC_MANAGER_PREFAB.name, Vector3.zero, Quaternion.identity, 0, instantiationData);
		DestroyRpcRelay();
		rpcRelay = rpcRelayGameObject.GetComponent<RPCRelay>();
	}

	public void SetOpponentInfo (string name, int rating) {
		currentOpponent = new OpponentInfo(name, rating);
	}

	public void SetNetworkMatchReady () {
		GUIGame.Instance.SetChallengerWarningReady(true);
	}

	public void StartNetworkMatch () {
		if (PhotonNetwork.isMasterClient) {
			// The master draws 20 wall open times, each an int from MIN_WALL_OPEN_TIME up to but
			// not including MAX_WALL_OPEN_TIME. It sends them to the client and also uses them
			// itself, so both sides play the same sequence.
			int[] fixedTimes = new int[20];
			for (int i = 0, len = fixedTimes.Length; i < len; i++) {
				fixedTimes[i] = UnityEngine.Random.Range(WallManager.Instance.MIN_WALL_OPEN_TIME, WallManager.Instance.MAX_WALL_OPEN_TIME);
			}
			rpcRelay.SendFixedTimes(fixedTimes);
			WallManager.Instance.FixedTimes = fixedTimes;
			GameManager.Instance.NetworkMatchInfo();
		}
		else {
			GameManager.Instance.NetworkMatchInfo();
		}
	}

	public void NetworkMatchEnd (bool dead) {
		// The master keeps its room and only drops the relay, while the client leaves its room. A
		// cooldown before searching again starts only when dead is false.
		if (PhotonNetwork.isMasterClient) {
			DestroyRpcRelay();
			if (!dead) { 
				cooldown(COOLDOWN_MATCH_END_MS);
			}
		}
		else {
			LeaveRoom();
			if (!dead) { 
				cooldown(COOLDOWN_MATCH_END_MS);
			}
		}
		currentOpponent = null;
	}

	public void CancelNetworkMatch () {
		if (PhotonNetwork.isMasterClient) {
			DestroyRpcRelay();
			cooldown(COOLDOWN_MATCH_CANCELED_MS);
		}
		else {
			LeaveRoom();
			cooldown(COOLDOWN_MATCH_CANCELED_MS);
		}
		currentOpponent = null;
	}

	void lockRoom () {
		if (PhotonNetwork.room == null) { return; }
		PhotonNetwork.room.open = false;
		PhotonNetwork.room.visible = false;
		ConsoleLogger.Log("[PHOTON] Master locked room");
	}

	void unlockRoom () {
		if (PhotonNetwork.room == null) { return; }
		PhotonNetwork.room.open = true;
		PhotonNetwork.room.visible = true;
		ConsoleLogger.Log("[PHOTON] Master unlocked room");
	}

	bool isLocked () {
		return (PhotonNetwork.room != null && !PhotonNetwork.room.open);
	}

	/// <summary>
	/// Restarts the cooldown from zero, even if one is already running.
	/// </summary>
	void cooldown (float ms) {
		coolingDown = true;
		cooldownMs = ms;
		cooldownMsElapsed = 0f;
		ConsoleLogger.Log("[PHOTON] Cooldown start");
	}
}
