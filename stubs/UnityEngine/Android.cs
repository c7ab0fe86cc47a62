/*
 * Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject). There is no device
 * and no Java here: each call prints the Java class, the method and its arguments, and answers
 * what an empty Java object would (0, null, or another such object). The one exception is
 * buildListAdFromJson(json): it answers a Java-like list read from the JSON array of ads it is
 * given, with size and get(i), and each ad's getX reads its field x (first letter lower case):
 * numbers as int, strings as strings, the screenshot array as another such list.
 */
using System;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		protected string className;
		readonly JsonElement? json;

		internal AndroidJavaObject(string className, JsonElement? json = null) {
			this.className = className;
			this.json = json;
		}

		protected T Answer<T>(string method, object[] args) {
			Console.WriteLine("[android] " + className + "." + method + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
			if (method == "buildListAdFromJson") {
				return (T)(object)new AndroidJavaObject(className + "." + method, JsonDocument.Parse((string)args[0]).RootElement);
			}
			if (json == null) {
				return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + method) : default(T);
			}
			if (method == "size") {
				return (T)(object)json.Value.GetArrayLength();
			}
			JsonElement field = method == "get" ? json.Value[(int)args[0]] : json.Value.GetProperty(char.ToLower(method[3]) + method.Substring(4));
			return (T)(typeof(T) == typeof(int) ? field.GetInt32() : typeof(T) == typeof(string) ? field.GetString() : (object)new AndroidJavaObject(className + "." + method, field));
		}

		public T Call<T>(string method, params object[] args) {
			return Answer<T>(method, args);
		}

		// There is no Java reference here to release.
		public void Dispose() {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}

		public void CallStatic(string method, params object[] args) {
			Answer<object>(method, args);
		}

		public T CallStatic<T>(string method, params object[] args) {
			return Answer<T>(method, args);
		}
	}
}
