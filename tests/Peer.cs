/*
 * The other game, speaking the Photon stand-in's relay protocol (JSON lines) over a loopback
 * socket; or, given a socket a test accepted, the relay's end of it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

class Peer : IDisposable {
	readonly TcpClient tcp;
	readonly ConcurrentQueue<JsonObject> inbox = new ConcurrentQueue<JsonObject>();
	readonly List<JsonObject> received = new List<JsonObject>();
	readonly StreamWriter writer;
	public readonly int Id;

	// A player on the relay at that port, welcomed and named.
	public Peer(string name, int port) : this(new TcpClient("127.0.0.1", port)) {
		Id = (int)Next("welcome")["id"];
		Send("name", "name", name);
	}

	public Peer(TcpClient tcp) {
		this.tcp = tcp;
		writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
		StreamReader reader = new StreamReader(tcp.GetStream());
		new Thread(() => {
			try {
				for (string line; (line = reader.ReadLine()) != null; ) {
					inbox.Enqueue(JsonNode.Parse(line).AsObject());
				}
			}
			catch (Exception) {
			}
		}) { IsBackground = true }.Start();
	}

	// RPC arguments as the relay carries them.
	public static JsonArray Args(params object[] args) {
		return new JsonArray(args.Select(a => (JsonNode)new JsonObject {
			["op"] = a is int[] ? "ints" : a is int ? "int" : a is float ? "float" : "string",
			["v"] = JsonSerializer.SerializeToNode(a)
		}).ToArray());
	}

	public void Send(string op, params object[] pairs) {
		JsonObject m = new JsonObject { ["op"] = op };
		for (int i = 0; i < pairs.Length; i += 2) {
			m[(string)pairs[i]] = JsonSerializer.SerializeToNode(pairs[i + 1]);
		}
		writer.WriteLine(m.ToJsonString());
	}

	public void Rpc(int view, string method, params object[] args) {
		Send("rpc", "view", view, "method", method, "args", Args(args), "buffered", false);
	}

	// The first message of this kind (an RPC by its method) come so far, taken out.
	public JsonObject Find(string op, string method = null) {
		Thread.Sleep(1);
		for (JsonObject m; inbox.TryDequeue(out m); ) {
			received.Add(m);
		}
		JsonObject found = received.FirstOrDefault(m => (string)m["op"] == op && (method == null || (string)m["method"] == method));
		received.Remove(found);
		return found;
	}

	// Steps the game until such a message comes.
	public JsonObject Next(string op, string method = null) {
		JsonObject found = null;
		Play.Until(() => (found = Find(op, method)) != null);
		return found;
	}

	public void Dispose() {
		tcp.Close();
	}
}
