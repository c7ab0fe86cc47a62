/*
 * Stand-in for the Leanplum SDK, a remote-variable service that can't be had here. A variable
 * keeps its default, as no server overrides it, and Start raises Started(true) at once.
 */
using System;

namespace LeanplumSDK {
	public static class Leanplum {
		public static event Action<bool> Started;

		public static void Start() {
			Console.WriteLine("[leanplum] session started");
			if (Started != null) {
				Started(true);
			}
		}
	}

	public class Var<T> {
		public T Value { get; private set; }

		public static Var<U> Define<U>(string name, U defaultValue) {
			return new Var<U> { Value = defaultValue };
		}
	}
}
