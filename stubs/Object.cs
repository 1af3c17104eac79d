// Stand-in for the Unity 4 engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, coroutines), plain enough to run the game's scripts off the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		// A destroyed object compares equal to null, as in the engine.
		static bool IsNull (Object o) => o is null || o.destroyed;
		public static implicit operator bool (Object o) => !IsNull(o);
		public static bool operator == (Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object o) => ReferenceEquals(this, o) || (o is null && destroyed);
		public override int GetHashCode () => base.GetHashCode();
		public override string ToString () => name + " (" + GetType().FullName + ")";

		/// <summary>
		/// Only GameObjects and components are queued for removal here; Unity's Destroy also
		/// destroys other objects, such as textures made at runtime.
		/// </summary>
		public static void Destroy (Object o) {
			if (o is GameObject || o is Component)
				Engine.pending.Add(o);
		}

		public static void DestroyImmediate (Object o) => Engine.Remove(o);

		/// <summary>
		/// The source is cast to GameObject, so passing a component throws here. Unity instead
		/// clones that component's GameObject and returns the copied component.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) => Engine.Copy((GameObject)original, position, rotation, null);

		public static Object FindObjectOfType (Type type) => FindObjectsOfType(type).FirstOrDefault();

		// The array is of the type asked for, so "as X[]" works on it.
		public static Object[] FindObjectsOfType (Type type) {
			// Only components are searched, so asking for GameObject gives an empty array, while
			// Unity returns the active GameObjects.
			var found = Engine.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
			var typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject () : this("New Game Object") {
		}

		public GameObject (string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.roots.Add(this);
		}

		public Transform transform { get; }
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value) {
			// Neither SetActive nor setting enabled sends OnEnable or OnDisable here, as Unity
			// does.
			active = value;
			if (value)
				Engine.Wake(this);
		}

		internal void Attach (Component component) {
			component.gameObject = this;
			components.Add(component);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent (Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!GetComponent(required.m_Type0))
					AddComponent(required.m_Type0);
			var component = (Component)Activator.CreateInstance(type);
			Attach(component);
			Engine.Wake(this);
			return component;
		}

		public Component GetComponent (Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T> () where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent (string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T[] GetComponents<T> () where T : Component => components.OfType<T>().ToArray();
		public Component GetComponentInChildren (Type type) => GetComponentsInChildren(type).FirstOrDefault();
		public T GetComponentInChildren<T> () where T : Component => (T)GetComponentInChildren(typeof(T));
		/// <summary>
		/// Inactive children are included here; Unity's GetComponentsInChildren and
		/// GetComponentInChildren skip them by default.
		/// </summary>
		public Component[] GetComponentsInChildren (Type type) => Engine.Tree(this).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		public T[] GetComponentsInChildren<T> () where T : Component => GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();

		public static GameObject Find (string name) => Engine.Objects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag (string tag) => Engine.Objects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		public static GameObject FindGameObjectWithTag (string tag) => FindWithTag(tag);

		public void SendMessage (string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage (string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage (string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage (string methodName, object value, SendMessageOptions options) => Engine.Send(new[] { this }, methodName, value, options);

		public void SendMessageUpwards (string methodName, object value, SendMessageOptions options) {
			var line = new List<GameObject>();
			for (var t = transform; t is object; t = t.parent)
				line.Add(t.gameObject);
			Engine.Send(line, methodName, value, options);
		}

		public void BroadcastMessage (string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage (string methodName, object value, SendMessageOptions options) => Engine.Send(Engine.Tree(this), methodName, value, options);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();

		public Component GetComponent (Type type) => gameObject.GetComponent(type);
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T> () where T : Component => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T> () where T : Component => gameObject.GetComponentsInChildren<T>();

		public void SendMessage (string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
		public void SendMessage (string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage (string methodName, object value, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		// Runs the routine up to its first yield now; the frames resume it after that.
		public Coroutine StartCoroutine (IEnumerator routine) {
			var coroutine = new Coroutine(routine);
			if (coroutine.Step())
				coroutines.Add(coroutine);
			return coroutine;
		}

		public Coroutine StartCoroutine_Auto (IEnumerator routine) => StartCoroutine(routine);

		public static void print (object message) => Debug.Log(message);
	}

	public sealed class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		internal Transform () {
		}

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get => parentTransform;
			set {
				if (ReferenceEquals(value, parentTransform))
					return;
				var keptPosition = position;
				var keptRotation = rotation;
				Detach();
				parentTransform = value;
				if (value is null)
					Engine.roots.Add(gameObject);
				else
					value.children.Add(this);
				position = keptPosition;
				rotation = keptRotation;
			}
		}

		internal void Detach () {
			if (parentTransform is null)
				Engine.roots.Remove(gameObject);
			else
				parentTransform.children.Remove(this);
		}

		public Transform root => parentTransform is null ? this : parentTransform.root;

		public Vector3 position {
			get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}

		public Quaternion rotation {
			get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 TransformDirection (Vector3 direction) => rotation * direction;
		public Vector3 InverseTransformPoint (Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class AsyncOperation : YieldInstruction {
		internal string scene;
		public bool isDone { get; internal set; }
	}

	// A routine with the routines it waits on stacked above it.
	public sealed class Coroutine : YieldInstruction {
		static readonly object Now = new object();
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait = Now;
		int frame;
		float until;

		internal Coroutine (IEnumerator routine) {
			stack.Push(routine);
		}

		bool Ready () {
			if (wait == Now)
				return true;
			switch (wait) {
			case WaitForSeconds _: return Time.time >= until;
			case AsyncOperation operation: return operation.isDone;
			// Yielding a Coroutine lands here and waits one frame, while Unity waits until that
			// coroutine finishes.
			default: return Time.frameCount > frame;
			}
		}

		// Returns false once the routine has ended.
		internal bool Step () {
			while (Ready()) {
				try {
					if (!stack.Peek().MoveNext()) {
						stack.Pop();
						wait = Now;
						if (stack.Count == 0)
							return false;
						continue;
					}
				} catch (Exception e) {
					Debug.LogError(e);
					return false;
				}
				wait = stack.Peek().Current;
				frame = Time.frameCount;
				if (wait is IEnumerator inner) {
					stack.Push(inner);
					wait = Now;
				} else if (wait is WaitForSeconds seconds) {
					until = Time.time + seconds.seconds;
				}
			}
			return true;
		}
	}
}
