/*
 * Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject). There is no device
 * and no Java here: each call prints the Java class, the method and its arguments, and answers
 * what an empty Java object would (0, null, or another such object).
 */
using System;
using System.Linq;

namespace UnityEngine {
	public class AndroidJavaObject {
		protected string className;

		internal AndroidJavaObject(string className) {
			this.className = className;
		}

		protected T Answer<T>(string method, object[] args) {
			Console.WriteLine("[android] " + className + "." + method + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + method) : default(T);
		}

		public T Call<T>(string method, params object[] args) {
			return Answer<T>(method, args);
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
