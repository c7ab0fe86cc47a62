/*
 * Stand-in for Unity's player loop, the part that the host program drives. Step runs one frame:
 * pending Start calls, Update, coroutines, the built-in components (animators, particles, tweens),
 * OnGUI, then the destroys, the scene load asked for during the frame and the Start calls of what
 * came on meanwhile. Scenes and prefabs are
 * built in code by the host (SceneBuilder, Asset), input comes from Touch and Keys, and an error
 * in a script is printed and kept in Errors while the frame goes on, as in Unity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal class Routine {
			public IEnumerator body;
			public int frame;
			public float resumeAt;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static event Action Frame;
		internal static event Action Resetting;
		static readonly List<Object> doomed = new List<Object>();
		static readonly Queue<Touch> touches = new Queue<Touch>();
		static List<Component> building;
		static string sceneToLoad;

		public static Action<string> SceneBuilder;
		public static readonly List<string> Scenes = new List<string>();
		public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static Vector3 MousePosition;
		public static string Clicked;
		public static string PrefsPath = "player.prefs";
		public static string Scene { get; private set; }
		public static bool QuitRequested { get; set; }
		internal static Touch? touch;

		// Queues one touch for a later frame: one a frame, in order.
		public static void Touch(TouchPhase phase, Vector2 position) {
			touches.Enqueue(new Touch { phase = phase, position = position });
		}

		// Makes a prefab: it and its children take no part in the scene, and stay across loads.
		// With a path, Resources.Load and LoadAll find it there.
		public static GameObject Asset(GameObject prefab, string path = null) {
			prefab.asset = true;
			if (path != null) {
				Resources.assets[path] = prefab;
			}
			return prefab;
		}

		public static void Step(float deltaTime = 1f / 60f) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			touch = touches.Count > 0 ? touches.Dequeue() : (Touch?)null;
			if (Frame != null) {
				Frame();
			}
			Component[] live = StartPending();
			foreach (Component c in live) {
				if (c.started && Running(c)) {
					Send(c, "Update");
				}
			}
			foreach (MonoBehaviour b in live.OfType<MonoBehaviour>()) {
				foreach (Routine r in b.routines.ToArray()) {
					if (r.frame < Time.frameCount && Time.time >= r.resumeAt) {
						Resume(b, r);
					}
				}
			}
			foreach (Component c in live) {
				if (Running(c)) {
					Catch(c.Tick);
				}
			}
			foreach (Component c in live) {
				if (c.started && Running(c)) {
					Send(c, "OnGUI");
				}
			}
			foreach (Object o in doomed.ToArray()) {
				Kill(o);
			}
			doomed.Clear();
			if (sceneToLoad != null) {
				string name = sceneToLoad;
				sceneToLoad = null;
				LoadScene(name);
			}
			StartPending();
		}

		// Starts what woke or came on during the frame, so that it has started before any input
		// reaches it, as in Unity.
		static Component[] StartPending() {
			Component[] live = components.Where(c => !c.destroyed && !c.gameObject.isAsset).ToArray();
			foreach (Component c in live) {
				if (c.awoken && !c.started && Running(c)) {
					c.started = true;
					Send(c, "Start");
				}
			}
			return live;
		}

		// Destroys what the last scene left, except what is kept across loads, then builds the
		// named scene and wakes its objects.
		public static void LoadScene(string name) {
			foreach (GameObject g in objects.ToArray()) {
				if (!g.isAsset && !g.transform.root.gameObject.keep) {
					Kill(g);
				}
			}
			Scene = name;
			Console.WriteLine("[scene] " + name);
			building = new List<Component>();
			SceneBuilder(name);
			List<Component> built = building;
			building = null;
			foreach (Component c in built) {
				Awake(c);
			}
		}

		// Everything goes, prefabs, kept objects and the active social platform too: a new start of
		// the game.
		public static void Reset() {
			if (Resetting != null) {
				Resetting();
			}
			foreach (GameObject g in objects.ToArray()) {
				Kill(g);
			}
			Resources.assets.Clear();
			touches.Clear();
			Keys.Clear();
			Errors.Clear();
			doomed.Clear();
			sceneToLoad = null;
			QuitRequested = false;
			Social.Active = null;
			PlayerPrefs.Reload();
		}

		// Calls the message on every script of every object in the scene, as Unity does for
		// OnApplicationPause and OnApplicationQuit.
		public static void Broadcast(string message, params object[] args) {
			foreach (Component c in components.ToArray()) {
				if (c.awoken && !c.destroyed && !c.gameObject.isAsset) {
					Send(c, message, args);
				}
			}
		}

		// Calls the message on every script of the object, as GameObject.SendMessage does.
		public static void SendMessage(GameObject go, string message, params object[] args) {
			foreach (Component c in go.components.ToArray()) {
				Send(c, message, args);
			}
		}

		internal static void RequestScene(string name) {
			sceneToLoad = name;
		}

		internal static bool Running(Component c) {
			return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabledSelf);
		}

		internal static void Awake(Component c) {
			if (c.awoken || c.destroyed || c.gameObject.isAsset || !c.gameObject.activeInHierarchy) {
				return;
			}
			if (building != null) {
				building.Add(c);
				return;
			}
			c.awoken = true;
			Send(c, "Awake");
		}

		internal static void Resume(MonoBehaviour b, Routine r) {
			if (b.destroyed || !b.gameObject.activeInHierarchy) {
				b.routines.Remove(r);
				return;
			}
			r.frame = Time.frameCount;
			bool more = false;
			Catch(() => more = r.body.MoveNext());
			if (!more) {
				b.routines.Remove(r);
			}
			else {
				WaitForSeconds wait = r.body.Current as WaitForSeconds;
				r.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
			}
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Send(Component c, string message, params object[] args) {
			string key = c.GetType().FullName + "." + message + "/" + args.Length;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				}
				methods[key] = m;
			}
			if (m != null) {
				Catch(() => m.Invoke(c, args));
			}
		}

		internal static void Catch(Action action) {
			try {
				action();
			}
			catch (Exception e) {
				Exception inner = e is TargetInvocationException ? e.InnerException : e;
				Errors.Add(inner);
				Console.Error.WriteLine("[error] " + inner);
			}
		}

		internal static void Doom(Object obj) {
			doomed.Add(obj);
		}

		internal static void Kill(Object obj) {
			if (!obj) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = obj as Component;
				if (c is Behaviour) {
					((Behaviour)c).Disabled();
				}
				obj.destroyed = true;
				if (c != null) {
					c.gameObject.components.Remove(c);
					components.Remove(c);
				}
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				Kill(child.gameObject);
			}
			foreach (Component c in go.components.ToArray()) {
				Kill(c);
			}
			go.destroyed = true;
			if (go.transform.parent) {
				go.transform.parent.children.Remove(go.transform);
			}
			objects.Remove(go);
		}

		// Copies the prefab with its children and the field values of its components; references
		// into the copied tree point at the copies. The copy wakes at once.
		internal static GameObject Clone(GameObject original) {
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToArray()) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			foreach (Component c in copy.GetComponentsInChildren<Component>(true)) {
				Awake(c);
			}
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map) {
			GameObject go = new GameObject(original.name);
			go.tag = original.tag;
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.rotation = original.transform.rotation;
			go.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components.Skip(1)) {
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.gameObject = go;
				go.components.Add(d);
				components.Add(d);
				map[c] = d;
			}
			foreach (Transform child in original.transform.children) {
				CloneTree(child.gameObject, go.transform, map);
			}
			if (!original.activeSelf) {
				go.SetActive(false);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map) {
			if (from is Behaviour) {
				((Behaviour)to).enabledSelf = ((Behaviour)from).enabledSelf;
			}
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map) {
			object mapped;
			if (value == null) {
				return null;
			}
			if (map.TryGetValue(value, out mapped)) {
				return mapped;
			}
			if (value is Object[]) {
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++) {
					a.SetValue(Remap(a.GetValue(i), map), i);
				}
				return a;
			}
			if (value is IList && value.GetType().IsGenericType) {
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) {
					list.Add(Remap(item, map));
				}
				return list;
			}
			if (value is IDictionary) {
				return Activator.CreateInstance(value.GetType(), value);
			}
			return value;
		}
	}
}
