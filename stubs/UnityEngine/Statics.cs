/*
 * Stand-in for Unity's static services: Application, Screen, Time, Input, PlayerPrefs (a text
 * file, a line per key: key, type, value), Resources (files under Resources/ beside the program,
 * and the prefabs the host registered), Debug, SystemInfo, the immediate-mode GUI (it prints what
 * it draws) and physics, which has no colliders here, so rays hit nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public static class Application {
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// These are fixed values: the network always reads as reachable by LAN, the platform as a
		/// Linux player and the editor as absent. Unity reports the real state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }

		public static void LoadLevel(string name) {
			Engine.RequestScene(name);
		}

		public static void LoadLevel(int index) {
			Engine.RequestScene(Engine.Scenes[index]);
		}

		public static void OpenURL(string url) {
			Console.WriteLine("[open url] " + url);
		}

		public static void Quit() {
			Console.WriteLine("[quit]");
			Engine.QuitRequested = true;
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public static class Screen {
		/// <summary>
		/// The screen is a fixed 720 by 1280 at 320 dpi, unlike Unity, which reports the device's
		/// size and density.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static float dpi { get { return 320; } }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		internal static int frameCount;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { A = 97, D = 100, S = 115, W = 119 }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input {
		public static Vector3 mousePosition { get { return Engine.MousePosition; } }
		public static int touchCount { get { return Engine.touch.HasValue ? 1 : 0; } }

		public static bool GetKey(KeyCode key) {
			return Engine.Keys.Contains(key);
		}

		public static Touch GetTouch(int index) {
			// The index is ignored and the one held touch is returned; with no touch, Value throws
			// InvalidOperationException. Unity reads the touch at the given index.
			return Engine.touch.Value;
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, string[]> prefs;
		static string loadedFrom;

		static Dictionary<string, string[]> All {
			get {
				if (prefs == null || loadedFrom != Engine.PrefsPath) {
					loadedFrom = Engine.PrefsPath;
					prefs = new Dictionary<string, string[]>();
					if (File.Exists(loadedFrom)) {
						foreach (string line in File.ReadAllLines(loadedFrom)) {
							string[] parts = line.Split('\t', 3);
							prefs[parts[0]] = new[] { parts[1], parts[2] };
						}
					}
				}
				return prefs;
			}
		}

		internal static void Reload() {
			prefs = null;
		}

		static string Get(string key, string type) {
			string[] entry;
			return All.TryGetValue(key, out entry) && entry[0] == type ? entry[1] : null;
		}

		public static void SetInt(string key, int value) { All[key] = new[] { "int", value.ToString() }; }
		public static void SetFloat(string key, float value) { All[key] = new[] { "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) }; }
		public static void SetString(string key, string value) { All[key] = new[] { "string", value }; }
		public static int GetInt(string key) { return int.Parse(Get(key, "int") ?? "0"); }
		public static float GetFloat(string key) { return float.Parse(Get(key, "float") ?? "0", System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return Get(key, "string") ?? ""; }
		public static bool HasKey(string key) { return All.ContainsKey(key); }
		public static void DeleteKey(string key) { All.Remove(key); }
		public static void DeleteAll() { All.Clear(); }

		public static void Save() {
			File.WriteAllLines(Engine.PrefsPath, All.Select(p => p.Key + "\t" + p.Value[0] + "\t" + p.Value[1]));
		}
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		// A prefab registered under the path, or the text file there, whatever its extension.
		public static Object Load(string path) {
			Object asset;
			if (assets.TryGetValue(path, out asset)) {
				return asset;
			}
			string dir = Path.Combine(root, Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			path = path.TrimEnd('/');
			if (typeof(T) == typeof(AudioClip)) {
				string dir = Path.Combine(root, path);
				return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.wav").OrderBy(f => f).Select(f => (T)(Object)AudioClip.FromWav(f)).ToArray() : new T[0];
			}
			return assets.Where(a => a.Key.StartsWith(path + "/") && a.Value is T).Select(a => (T)a.Value).ToArray();
		}

		/// <summary>
		/// This unloads nothing and returns void, unlike Unity, which frees unreferenced assets and
		/// returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() {
		}
	}

	public class TextAsset : Object {
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public static class SystemInfo {
		/// <summary>
		/// This is a writable field, so code can switch support off. In Unity it is a read-only
		/// property that reports the hardware.
		/// </summary>
		public static bool supportsImageEffects = true;
	}

	// Prints each line it draws once, when it first appears; a button is pressed by naming its
	// text in Engine.Clicked.
	public static class GUI {
		static HashSet<string> shown = new HashSet<string>();
		static HashSet<string> drawing = new HashSet<string>();
		static int frame;

		internal static void Draw(string line) {
			if (frame != Time.frameCount) {
				frame = Time.frameCount;
				shown = drawing;
				drawing = new HashSet<string>();
			}
			if (drawing.Add(line) && !shown.Contains(line)) {
				Console.WriteLine("[gui] " + line);
			}
		}

		public static void Label(Rect position, string text) {
			Draw("label at (" + position.x + ", " + position.y + "): " + text);
		}
	}

	public static class GUILayout {
		public static void BeginArea(Rect area) { }
		public static void EndArea() { }
		public static void Label(string text) { GUI.Draw("label: " + text); }

		public static bool Button(string text) {
			GUI.Draw("button: " + text);
			if (Engine.Clicked != text) {
				return false;
			}
			Engine.Clicked = null;
			return true;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
	}

	public struct RaycastHit {
		public Transform transform { get { return null; } }
	}

	public struct RaycastHit2D {
		public Transform transform { get { return null; } }
		public static implicit operator bool(RaycastHit2D hit) { return false; }
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { hit = new RaycastHit(); return false; }
	}

	public static class Physics2D {
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
	}

	public static class LayerMask {
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "NGUI" };

		public static int NameToLayer(string name) { return Array.IndexOf(layers, name); }
	}
}
