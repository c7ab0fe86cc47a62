/*
 * Stand-in for Unity's Animator: a state machine of one layer, "Base", run each frame. Its
 * controller is a list of AnimatorState, the first being the entry. A state is entered when the
 * int parameter "State" holds its number and the current state is one it may be entered from;
 * a state with an exit goes there by itself once its clip has played. A transition lasts a few
 * frames, in which IsInTransition is true and the next state is the target. A state's animation
 * event calls its method by name on the object, as Unity's events do. Each state entered is
 * printed, as a person would see the pose.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class AnimatorState {
		public string name;
		public int number;
		public float length = 1;
		public string exit;
		public string[] from = new string[0];
		public float eventTime;
		public string eventName;
	}

	public struct AnimatorStateInfo {
		public int nameHash { get; internal set; }
	}

	public class Animator : Behaviour {
		const float TRANSITION_SECONDS = 0.05f;

		readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		AnimatorState current, next;
		float time, nextTime, transitionLeft;

		public AnimatorState[] states;
		public float speed = 1;

		// The same hash for the same name, within the run.
		public static int StringToHash(string name) {
			int hash = 17;
			foreach (char c in name) {
				hash = hash * 31 + c;
			}
			return hash;
		}

		AnimatorState Current { get { return current ?? (current = states[0]); } }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
			return new AnimatorStateInfo { nameHash = StringToHash("Base." + Current.name) };
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) {
			return next == null ? new AnimatorStateInfo() : new AnimatorStateInfo { nameHash = StringToHash("Base." + next.name) };
		}

		public bool IsInTransition(int layer) {
			return next != null;
		}

		public int GetInteger(int id) {
			int value;
			return ints.TryGetValue(id, out value) ? value : 0;
		}

		public void SetInteger(int id, int value) {
			ints[id] = value;
		}

		internal override void Tick() {
			float dt = Time.deltaTime * speed;
			if (next == null) {
				int wanted = GetInteger(StringToHash("State"));
				next = states.FirstOrDefault(s => s.number == wanted && s.from.Contains(Current.name));
				if (next == null && Current.exit != null && time >= Current.length) {
					next = states.First(s => s.name == Current.exit);
				}
				if (next != null) {
					System.Console.WriteLine("[anim " + name + "] " + next.name);
					nextTime = 0;
					transitionLeft = TRANSITION_SECONDS;
				}
			}
			time = Play(Current, time, dt);
			if (next != null) {
				nextTime = Play(next, nextTime, dt);
				transitionLeft -= dt;
				if (transitionLeft <= 0) {
					current = next;
					time = nextTime;
					next = null;
				}
			}
		}

		// Moves a state's clip on, raising its event when the clip passes it.
		float Play(AnimatorState state, float at, float dt) {
			if (state.eventName != null && at < state.eventTime && at + dt >= state.eventTime) {
				Engine.SendMessage(gameObject, state.eventName);
			}
			return at + dt;
		}
	}
}
