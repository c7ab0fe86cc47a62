/*
 * Stand-in for Photon PUN's client: PhotonNetwork, Room, PhotonPlayer, PhotonView and the types
 * the scripts name. It talks to the relay (Relay.cs) over loopback and, as PUN does, hands what
 * happened to the scripts by method name at the next frame (OnJoinedRoom and the rest).
 * Instantiated objects are copies of a Resources prefab on every game in the room; a player's
 * objects go when it leaves, and all of them when this game leaves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

public static class PhotonNetwork {
	static readonly ConcurrentQueue<KeyValuePair<int, JsonObject>> inbox = new ConcurrentQueue<KeyValuePair<int, JsonObject>>();
	static readonly HashSet<int> allocated = new HashSet<int>();
	internal static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	static StreamWriter writer;
	static TcpClient client;
	static int generation;
	static string name = "";
	static int masterId;
	internal static int actorId;

	public static Room room { get; private set; }
	public static ConnectionState connectionState { get; private set; }
	public static NetworkingPeer networkingPeer { get; } = new NetworkingPeer();
	public static bool connected { get { return connectionState == ConnectionState.Connected; } }
	public static bool isMasterClient { get { return room != null && masterId == actorId; } }

	public static PeerState connectionStateDetailed {
		get { return room != null ? PeerState.Joined : connected ? PeerState.JoinedLobby : PeerState.Disconnected; }
	}

	public static string playerName {
		set {
			name = value;
			Send(Relay.Message("name", "name", value));
		}
	}

	static PhotonNetwork() {
		Engine.Frame += Dispatch;
		Engine.Resetting += () => {
			Disconnect();
			inbox.Clear();
			room = null;
		};
	}

	// Joins the relay on this machine, or opens it when there is none yet.
	public static void ConnectUsingSettings(string version) {
		// The version argument is ignored here, so games of any version meet, unlike PUN, which
		// keeps players of different game versions apart.
		if (connectionState != ConnectionState.Disconnected) {
			return;
		}
		connectionState = ConnectionState.Connecting;
		int gen = ++generation;
		try {
			try {
				client = new TcpClient("127.0.0.1", Relay.Port);
			}
			catch (SocketException) {
				Relay.TryOpen();
				client = new TcpClient("127.0.0.1", Relay.Port);
			}
		}
		catch (SocketException) {
			inbox.Enqueue(new KeyValuePair<int, JsonObject>(gen, Relay.Message("failed")));
			return;
		}
		writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
		StreamReader reader = new StreamReader(client.GetStream());
		new Thread(() => {
			try {
				string line;
				while ((line = reader.ReadLine()) != null) {
					inbox.Enqueue(new KeyValuePair<int, JsonObject>(gen, JsonNode.Parse(line).AsObject()));
				}
			}
			catch (IOException) {
			}
			catch (ObjectDisposedException) {
			}
			inbox.Enqueue(new KeyValuePair<int, JsonObject>(gen, Relay.Message("lost")));
		}) { IsBackground = true }.Start();
	}

	public static void Disconnect() {
		if (client == null) {
			return;
		}
		client.Close();
		client = null;
		writer = null;
		connectionState = ConnectionState.Disconnected;
		inbox.Enqueue(new KeyValuePair<int, JsonObject>(generation++, Relay.Message("closed")));
	}

	public static void CreateRoom(string roomName, RoomOptions options, TypedLobby lobby) {
		// Only the room name and maxPlayers reach the relay. The lobby and the options' isOpen and
		// isVisible are dropped, whereas PUN applies them to the new room.
		Send(Relay.Message("create", "room", roomName, "max", options.maxPlayers));
	}

	public static void JoinRoom(string roomName) {
		Send(Relay.Message("join", "room", roomName));
	}

	public static void JoinRandomRoom() {
		Send(Relay.Message("joinRandom"));
	}

	public static void LeaveRoom() {
		Send(Relay.Message("leave"));
	}

	public static void FetchServerTimestamp() {
		Send(Relay.Message("time"));
	}

	public static int AllocateViewID() {
		int id = actorId * 1000 + 1;
		while (allocated.Contains(id)) {
			id++;
		}
		allocated.Add(id);
		return id;
	}

	public static void UnAllocateViewID(int viewID) {
		allocated.Remove(viewID);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data) {
		int id = AllocateViewID();
		JsonObject m = Relay.Message("inst", "prefab", prefabName, "view", id, "data", Encode(data),
			"pos", new JsonArray(position.x, position.y, position.z), "rot", new JsonArray(rotation.x, rotation.y, rotation.z, rotation.w));
		Send(m);
		return Spawn(m);
	}

	public static void Destroy(GameObject go) {
		// Any game may remove any view here. PUN lets only the owner or the master client do so
		// and logs an error otherwise.
		PhotonView view = go.GetComponent<PhotonView>();
		if (view != null) {
			Send(Relay.Message("destroy", "view", view.viewID));
			allocated.Remove(view.viewID);
		}
		UnityEngine.Object.Destroy(go);
	}

	internal static void RPC(PhotonView view, string method, PhotonTargets target, object[] args) {
		// Targets sent via the server run locally at once here, as plain All does. PUN runs them
		// on the sending game only when the server echoes them back.
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer) {
			Engine.SendMessage(view.gameObject, method, args);
		}
		if (room != null) {
			Send(Relay.Message("rpc", "view", view.viewID, "method", method, "args", Encode(args), "buffered", target.ToString().Contains("Buffered")));
		}
	}

	internal static void Send(JsonObject m) {
		if (writer != null) {
			try {
				writer.WriteLine(m.ToJsonString());
			}
			catch (IOException) {
			}
		}
	}

	static JsonArray Encode(object[] args) {
		return new JsonArray(args.Select(a => a is int[] ? (JsonNode)Relay.Message("ints", "v", new JsonArray(((int[])a).Select(i => (JsonNode)i).ToArray()))
			: Relay.Message(a is int ? "int" : a is float ? "float" : a is bool ? "bool" : "string", "v", a)).ToArray());
	}

	static object[] Decode(JsonNode args) {
		return args.AsArray().Select(a => {
			JsonNode v = a["v"];
			switch ((string)a["op"]) {
			case "ints": return (object)v.AsArray().Select(i => (int)i).ToArray();
			case "int": return (int)v;
			case "float": return (float)v;
			case "bool": return (bool)v;
			default: return (string)v;
			}
		}).ToArray();
	}

	static GameObject Spawn(JsonObject m) {
		JsonArray p = m["pos"].AsArray();
		JsonArray r = m["rot"].AsArray();
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load((string)m["prefab"]),
			new Vector3((float)p[0], (float)p[1], (float)p[2]), new Quaternion((float)r[0], (float)r[1], (float)r[2], (float)r[3]));
		PhotonView view = go.GetComponent<PhotonView>();
		view.viewID = view.instantiationId = (int)m["view"];
		view.instantiationData = Decode(m["data"]);
		Engine.SendMessage(go, "OnPhotonInstantiate", new PhotonMessageInfo());
		return go;
	}

	static PhotonView View(JsonObject m) {
		return Engine.components.OfType<PhotonView>().FirstOrDefault(v => v.viewID == (int)m["view"] && !v.destroyed);
	}

	static void DestroyViews(Func<PhotonView, bool> which) {
		foreach (PhotonView view in Engine.components.OfType<PhotonView>().Where(v => v.instantiationId != 0 && which(v)).ToArray()) {
			UnityEngine.Object.Destroy(view.gameObject);
		}
	}

	static void Tell(string callback, params object[] args) {
		Engine.Broadcast(callback, args);
	}

	static void LeftRoom() {
		if (room == null) {
			return;
		}
		DestroyViews(v => true);
		room = null;
		Tell("OnLeftRoom");
	}

	static void Dispatch() {
		KeyValuePair<int, JsonObject> item;
		while (inbox.TryDequeue(out item)) {
			JsonObject m = item.Value;
			string op = (string)m["op"];
			if (item.Key != generation && op != "closed") {
				continue;
			}
			switch (op) {
			case "welcome":
				actorId = (int)m["id"];
				networkingPeer.offset = (int)m["time"] - Environment.TickCount;
				connectionState = ConnectionState.Connected;
				Send(Relay.Message("name", "name", name));
				Tell("OnConnectedToPhoton");
				Tell("OnJoinedLobby");
				break;
			case "created":
			case "joined":
				room = new Room((string)m["room"]);
				masterId = (int)m["master"];
				players.Clear();
				players.AddRange(m["players"].AsArray().Select(x => new PhotonPlayer((int)x["id"], (string)x["name"])));
				if (op == "created") {
					Tell("OnCreatedRoom");
				}
				Tell("OnJoinedRoom");
				break;
			case "createFailed":
				Tell("OnPhotonCreateRoomFailed");
				break;
			case "joinFailed":
				Tell("OnPhotonJoinRoomFailed");
				break;
			case "joinRandomFailed":
				Tell("OnPhotonRandomJoinFailed");
				break;
			case "entered":
				PhotonPlayer entered = new PhotonPlayer((int)m["id"], (string)m["name"]);
				players.Add(entered);
				Tell("OnPhotonPlayerConnected", entered);
				break;
			case "gone":
				masterId = (int)m["master"];
				players.RemoveAll(x => x.ID == (int)m["id"]);
				DestroyViews(v => v.ownerId == (int)m["id"]);
				Tell("OnPhotonPlayerDisconnected", new PhotonPlayer((int)m["id"], (string)m["name"]));
				break;
			case "left":
				LeftRoom();
				Tell("OnJoinedLobby");
				break;
			case "inst":
				Spawn(m);
				break;
			case "rpc":
				PhotonView view = View(m);
				if (view != null) {
					Engine.SendMessage(view.gameObject, (string)m["method"], Decode(m["args"]));
				}
				break;
			case "destroy":
				if (View(m) != null) {
					UnityEngine.Object.Destroy(View(m).gameObject);
				}
				break;
			case "time":
				networkingPeer.offset = (int)m["time"] - Environment.TickCount;
				break;
			case "failed":
				connectionState = ConnectionState.Disconnected;
				Tell("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				break;
			case "lost":
				client = null;
				writer = null;
				connectionState = ConnectionState.Disconnected;
				Tell("OnConnectionFail", DisconnectCause.Exception);
				LeftRoom();
				Tell("OnDisconnectedFromPhoton");
				break;
			case "closed":
				LeftRoom();
				Tell("OnDisconnectedFromPhoton");
				break;
			}
		}
	}
}

// The room as this game last knew it; open and visible are told to the relay.
public class Room {
	bool isOpen = true;
	bool isVisible = true;

	public string name { get; private set; }
	public int playerCount { get { return PhotonNetwork.players.Count; } }

	internal Room(string name) {
		this.name = name;
	}

	public bool open {
		get { return isOpen; }
		set { isOpen = value; PhotonNetwork.Send(Relay.Message("props", "open", isOpen, "visible", isVisible)); }
	}

	/// <summary>
	/// In this stub visible can only be set; PUN's Room also lets it be read.
	/// </summary>
	public bool visible {
		set { isVisible = value; PhotonNetwork.Send(Relay.Message("props", "open", isOpen, "visible", isVisible)); }
	}
}

public class RoomOptions {
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
}

public class TypedLobby {
}

public class PhotonPlayer {
	public readonly int ID;
	public readonly string name;

	internal PhotonPlayer(int id, string name) {
		ID = id;
		this.name = name;
	}
}

/// <summary>
/// Empty here, while PUN's carries the sender, timestamp and view, so OnPhotonInstantiate gets none
/// of them.
/// </summary>
public class PhotonMessageInfo {
}

public class NetworkingPeer {
	internal int offset;

	public int ServerTimeInMilliSeconds { get { return Environment.TickCount + offset; } }
}

public enum PeerState { Disconnected, JoinedLobby, Joined }
public enum DisconnectCause { ExceptionOnConnect, Exception }

public class PhotonView : Component {
	public int viewID { get; set; }
	public int instantiationId;
	public int prefix;
	public object[] instantiationData;

	public int ownerId { get { return viewID / 1000; } }
	public bool isSceneView { get { return ownerId == 0; } }
	public bool isMine { get { return isSceneView ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.actorId; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}
}

// PUN's input helper: what the pointer is on. With no physics here, it is what the host says.
public class InputToEvent : UnityEngine.MonoBehaviour {
	public static GameObject goPointedAt { get; set; }
	public static Vector3 inputHitPos { get; set; }
}

public static class PhotonViewExtensions {
	public static PhotonView GetPhotonView(this GameObject go) {
		return go.GetComponent<PhotonView>();
	}
}

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

namespace ExitGames.Client.Photon {
}
