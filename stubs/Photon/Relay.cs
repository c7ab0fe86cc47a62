/*
 * Stand-in for the Photon cloud: a relay on this machine (127.0.0.1, the port in the environment
 * variable SHOOTOUT_RELAY_PORT, 5055 by default), opened by the first game that connects. It
 * keeps rooms of players, the first player of a room being its master, and passes their
 * instantiations, RPCs and destroys on to the others in the room, keeping the buffered ones for
 * later joiners. Messages are JSON objects, one a line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

class Relay {
	class Player {
		public int id;
		public string name = "";
		public StreamWriter writer;
		public Room room;
	}

	class Room {
		public string name;
		public bool open = true;
		public bool visible = true;
		public int max;
		public readonly List<Player> players = new List<Player>();
		public readonly List<JsonObject> cache = new List<JsonObject>();
	}

	readonly List<Room> rooms = new List<Room>();
	readonly object gate = new object();
	int lastId;

	internal static int Port {
		get { return int.Parse(Environment.GetEnvironmentVariable("SHOOTOUT_RELAY_PORT") ?? "5055"); }
	}

	// False when the port is taken, most likely by another game's relay.
	internal static bool TryOpen() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
		try {
			listener.Start();
		}
		catch (SocketException) {
			return false;
		}
		Console.WriteLine("[photon relay] open on port " + Port);
		Relay relay = new Relay();
		new Thread(() => {
			while (true) {
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => relay.Serve(client)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
		return true;
	}

	void Serve(TcpClient client) {
		Player p = new Player { writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
		lock (gate) {
			p.id = ++lastId;
			Send(p, Message("welcome", "id", p.id, "time", Environment.TickCount));
		}
		try {
			StreamReader reader = new StreamReader(client.GetStream());
			string line;
			while ((line = reader.ReadLine()) != null) {
				lock (gate) {
					Handle(p, JsonNode.Parse(line).AsObject());
				}
			}
		}
		catch (IOException) {
		}
		lock (gate) {
			Leave(p);
		}
		client.Close();
	}

	internal static JsonObject Message(string op, params object[] pairs) {
		JsonObject m = new JsonObject { ["op"] = op };
		for (int i = 0; i < pairs.Length; i += 2) {
			object v = pairs[i + 1];
			m[(string)pairs[i]] = v is JsonNode ? (JsonNode)v : v is int ? (int)v : v is float ? (float)v : v is bool ? (JsonNode)(bool)v : (string)v;
		}
		return m;
	}

	static void Send(Player p, JsonObject m) {
		try {
			p.writer.WriteLine(m.ToJsonString());
		}
		catch (IOException) {
		}
	}

	void Handle(Player p, JsonObject m) {
		string op = (string)m["op"];
		Room r;
		switch (op) {
		case "name":
			p.name = (string)m["name"];
			break;
		case "time":
			Send(p, Message("time", "time", Environment.TickCount));
			break;
		case "create":
			if (p.room != null || rooms.Any(x => x.name == (string)m["room"])) {
				Send(p, Message("createFailed"));
				break;
			}
			r = new Room { name = (string)m["room"], max = (int)m["max"] };
			rooms.Add(r);
			Enter(p, r, "created");
			break;
		case "join":
		case "joinRandom":
			r = rooms.FirstOrDefault(x => x.open && x.players.Count < x.max && (op == "join" ? x.name == (string)m["room"] : x.visible));
			if (r == null || p.room != null) {
				Send(p, Message(op + "Failed"));
				break;
			}
			Enter(p, r, "joined");
			break;
		case "leave":
			Leave(p);
			Send(p, Message("left"));
			break;
		case "props":
			if (p.room != null) {
				p.room.open = (bool)m["open"];
				p.room.visible = (bool)m["visible"];
			}
			break;
		default:
			if (p.room == null) {
				break;
			}
			m["from"] = p.id;
			if (op == "destroy") {
				p.room.cache.RemoveAll(x => (int)x["view"] == (int)m["view"]);
			}
			else if (op == "inst" || (bool)m["buffered"]) {
				p.room.cache.Add(m);
			}
			foreach (Player other in p.room.players.Where(x => x != p)) {
				Send(other, m);
			}
			break;
		}
	}

	void Enter(Player p, Room r, string op) {
		r.players.Add(p);
		p.room = r;
		JsonArray players = new JsonArray(r.players.Select(x => (JsonNode)Message("player", "id", x.id, "name", x.name)).ToArray());
		Send(p, Message(op, "room", r.name, "master", r.players[0].id, "players", players));
		foreach (Player other in r.players.Where(x => x != p)) {
			Send(other, Message("entered", "id", p.id, "name", p.name));
		}
		foreach (JsonObject cached in r.cache) {
			Send(p, cached);
		}
	}

	// What the player owned goes with it; the next player becomes master.
	void Leave(Player p) {
		Room r = p.room;
		if (r == null) {
			return;
		}
		r.players.Remove(p);
		p.room = null;
		r.cache.RemoveAll(x => (int)x["from"] == p.id);
		if (r.players.Count == 0) {
			rooms.Remove(r);
			return;
		}
		foreach (Player other in r.players) {
			Send(other, Message("gone", "id", p.id, "name", p.name, "master", r.players[0].id));
		}
	}
}
