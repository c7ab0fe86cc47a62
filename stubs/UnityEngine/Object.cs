/*
 * Stand-in for Unity's object model: Object (it tests as null once destroyed), GameObject,
 * Component, Behaviour, MonoBehaviour (coroutines) and Transform (hierarchy, positions, rotation).
 * Awake, Start, Update and the other messages are called by name by Engine, as Unity does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int lastId;
		readonly int id = ++lastId;
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() {
			return id;
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			return ReferenceEquals(a ? a : null, b ? b : null);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		/// <summary>
		/// This casts the argument to GameObject, so passing a component throws
		/// InvalidCastException here, as it does in the overload below. Unity instead clones the
		/// component's GameObject and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) {
			return Engine.Clone((GameObject)original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = Engine.Clone((GameObject)original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj) {
			Engine.Doom(obj);
		}

		public static void DestroyImmediate(Object obj) {
			Engine.Kill(obj);
		}

		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;
		internal bool keep;
		bool active = true;

		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool isAsset { get { return transform.root.gameObject.asset; } }

		public void SetActive(bool value) {
			if (active == value) {
				return;
			}
			// Unity sends OnDisable while the object is still active.
			if (!value) {
				foreach (Behaviour b in GetComponentsInChildren<Behaviour>(true)) {
					b.Disabled();
				}
			}
			active = value;
			if (value) {
				foreach (Component c in GetComponentsInChildren<Component>(true)) {
					Engine.Awake(c);
				}
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.type) == null) {
					AddComponent(r.type);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.components.Add(c);
			Engine.Awake(c);
			return c;
		}

		internal Component GetComponent(Type type) {
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		internal T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			IEnumerable<Component> all = components.Where(c => c is T && !c.destroyed);
			foreach (Transform child in transform.children) {
				all = all.Concat(child.gameObject.GetComponentsInChildren<T>(includeInactive).Cast<Component>());
			}
			return includeInactive || activeInHierarchy ? all.Cast<T>().ToArray() : new T[0];
		}

		// Looks through the scene's objects, as Unity does, active ones only.
		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(g => g.name == name && !g.destroyed && !g.isAsset && g.activeInHierarchy);
		}
	}

	public class Component : Object {
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}

		// What a built-in component does each frame, after the scripts' Update.
		internal virtual void Tick() {
		}
	}

	public class Behaviour : Component {
		internal bool enabledSelf = true;

		public bool enabled {
			get { return enabledSelf; }
			// Enabling a disabled behaviour sends nothing in this stub; only disabling is
			// reported. Unity sends OnEnable when a behaviour is enabled while its object is
			// active.
			set {
				if (enabledSelf && !value) {
					Disabled();
				}
				enabledSelf = value;
			}
		}

		internal void Disabled() {
			if (awoken && enabledSelf && gameObject.activeInHierarchy) {
				Engine.Send(this, "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();

		public void StartCoroutine(IEnumerator routine) {
			// This returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine
			// handle that can be yielded on or stopped.
			Engine.Routine r = new Engine.Routine { body = routine, frame = Time.frameCount };
			routines.Add(r);
			Engine.Resume(this, r);
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		Vector3 local;
		Quaternion localRotation = Quaternion.identity;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get { return local; } set { local = value; } }

		// Setting the parent keeps the world position and rotation, as Unity does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			// localScale is never applied here, so a parent's scale does not spread its children
			// apart. In Unity, a child's world position includes the parent's scale.
			get { return parentTransform == null ? local : parentTransform.position + parentTransform.rotation * local; }
			set { local = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		// A name, or a path of names joined by '/'.
		public Transform FindChild(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (t == null) {
					return null;
				}
			}
			return t;
		}
	}

	public enum HideFlags { None, HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	// Marks a method that Photon may call remotely.
	public class RPC : Attribute {
	}
}
