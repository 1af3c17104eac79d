// Stand-in for the Unity 4 engine's player loop, as a host API that Unity itself does not have:
// the scene, frames at a fixed time step, the scene builders and assets that the host registers,
// messages, copies, destruction, and one reset of the whole stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> pending = new List<Object>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool loading;

		// The builder makes the scene's objects when the scene is loaded.
		public static void Scene (string name, Action build) => scenes[name] = build;

		// What Resources.Load gives under that name; a GameObject becomes a prefab, out of the scene.
		public static void Asset (string name, Object asset) {
			if (asset is GameObject prefab) {
				prefab.isAsset = true;
				roots.Remove(prefab);
			}
			assets[name] = asset;
		}

		public static void Reset () {
			foreach (var root in roots.ToArray())
				Remove(root);
			pending.Clear();
			assets.Clear();
			scenes.Clear();
			Time.frameCount = 0;
			Time.time = 0;
			PlayerPrefs.values.Clear();
			Input.axes.Clear();
			Input.buttons.Clear();
			Input.buttonsDown.Clear();
			Input.keys.Clear();
			Input.touchCount = 0;
			Application.loadedLevelName = "";
			Application.loading = null;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.systemLanguage = SystemLanguage.English;
			Debug.history.Clear();
			GUI.drawn.Clear();
			AndroidJavaObject.calls.Clear();
			PhotonNetwork.Reset();
			Unibiller.Reset();
		}

		public static void Run (float seconds) {
			for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
				Frame();
		}

		// One frame: Start, Update, coroutines, animations, OnGUI, then what was destroyed goes and
		// a requested scene loads.
		public static void Frame () {
			// Time advances by a fixed deltaTime per frame, unlike Unity's measured frame time.
			// OnGUI runs once per frame here, while Unity calls it for at least a layout and a
			// repaint event.
			Time.frameCount++;
			Time.time = Time.frameCount * Time.deltaTime;
			var scripts = Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList();
			var behaviours = scripts.OfType<MonoBehaviour>().ToList();
			foreach (var m in behaviours)
				if (Live(m) && m.enabled && !m.started) {
					m.started = true;
					Call(m, "Start", null);
				}
			foreach (var m in behaviours)
				if (Live(m) && m.enabled && m.started)
					Call(m, "Update", null);
			// Coroutines of an inactive GameObject are only paused here and resume when it is
			// reactivated; Unity stops them when the object is deactivated.
			foreach (var m in behaviours)
				if (Live(m))
					foreach (var coroutine in m.coroutines.ToArray())
						if (!coroutine.Step())
							m.coroutines.Remove(coroutine);
			foreach (var a in scripts.OfType<Animation>())
				if (Live(a) && a.enabled)
					a.Advance(Time.deltaTime);
			GUI.drawn.Clear();
			foreach (var m in behaviours)
				if (Live(m) && m.enabled && m.started)
					Call(m, "OnGUI", null);
			Input.buttonsDown.Clear();
			foreach (var o in pending.ToArray())
				Remove(o);
			pending.Clear();
			if (Application.loading != null)
				Load(Application.loading);
		}

		static bool Live (Behaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

		static void Load (AsyncOperation operation) {
			Application.loading = null;
			if (!scenes.TryGetValue(operation.scene, out var build)) {
				Debug.LogError("Level '" + operation.scene + "' couldn't be loaded");
				return;
			}
			foreach (var root in roots.ToArray())
				Remove(root);
			Application.loadedLevelName = operation.scene;
			loading = true;
			try {
				build();
			} finally {
				loading = false;
			}
			foreach (var root in roots.ToArray())
				Wake(root);
			operation.isDone = true;
		}

		internal static IEnumerable<GameObject> Objects () => roots.ToArray().SelectMany(Tree);

		internal static IEnumerable<GameObject> Tree (GameObject g) => new[] { g }.Concat(g.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

		// Awake for the scripts of an active object in the scene that have not woken yet.
		internal static void Wake (GameObject g) {
			if (loading || !g.activeInHierarchy || g.transform.root.gameObject.isAsset)
				return;
			foreach (var m in Tree(g).Where(x => x.activeInHierarchy).SelectMany(x => x.components).OfType<MonoBehaviour>().ToArray())
				if (!m.awoken && !m.destroyed) {
					m.awoken = true;
					Call(m, "Awake", null);
				}
		}

		/// <summary>
		/// Removal sends no OnDisable or OnDestroy, unlike Unity.
		/// </summary>
		internal static void Remove (Object o) {
			if (o is GameObject g && !g.destroyed) {
				foreach (var child in g.transform.children.ToArray())
					Remove(child.gameObject);
				foreach (var c in g.components)
					c.destroyed = true;
				g.destroyed = true;
				g.transform.Detach();
			} else if (o is Component c && !c.destroyed) {
				var needs = c.gameObject.components.FirstOrDefault(x => x != c && x.GetType().GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().Any(r => r.m_Type0.IsInstanceOfType(c)));
				if (needs) {
					Debug.LogError("Can't remove " + c.GetType().Name + " because " + needs.GetType().Name + " depends on it");
					return;
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		// Copies the object with its children and the public fields of its components, pointing
		// references inside the copied tree at the copies; Awake runs after beforeAwake.
		internal static GameObject Copy (GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake) {
			if (original is null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var copy = Clone(original, null, map);
			// Only public non-readonly fields are copied, and non-Unity objects in them are
			// shared. Unity also copies [SerializeField] private fields and copies serializable
			// class values instead of sharing them.
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
							if (!f.IsInitOnly)
								f.SetValue(pair.Value, Map(f.GetValue(c), map));
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// beforeAwake is a host hook with no counterpart in Unity's Instantiate.
			beforeAwake?.Invoke(copy);
			Wake(copy);
			return copy;
		}

		static GameObject Clone (GameObject g, Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer, active = g.active };
			copy.transform.parent = parent;
			copy.transform.localPosition = g.transform.localPosition;
			copy.transform.localRotation = g.transform.localRotation;
			map[g] = copy;
			map[g.transform] = copy.transform;
			foreach (var c in g.components.Where(x => !(x is Transform))) {
				var component = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(component);
				map[c] = component;
			}
			foreach (var child in g.transform.children)
				Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Map (object value, Dictionary<Object, Object> map) {
			if (value is Object o)
				return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (value is Array array) {
				array = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Map(array.GetValue(i), map), i);
				return array;
			}
			return value;
		}

		internal static void Send (IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options) {
			bool received = false;
			foreach (var m in targets.ToArray().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
				received |= Call(m, name, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Calls the script's method of that name with the value, or without it; a method that returns
		// IEnumerator runs as a coroutine, and an exception is logged.
		internal static bool Call (MonoBehaviour m, string name, object value) {
			var method = Method(m.GetType(), name, value == null ? 0 : 1) ?? Method(m.GetType(), name, value == null ? 1 : 0);
			if (method == null || m.destroyed)
				return false;
			var parameter = method.GetParameters().FirstOrDefault();
			object[] args = null;
			if (parameter != null)
				args = new[] { value is IConvertible && parameter.ParameterType.IsPrimitive ? Convert.ChangeType(value, parameter.ParameterType) : value };
			try {
				if (method.Invoke(m, args) is IEnumerator routine)
					m.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		internal static MethodInfo Method (Type type, string name, int count) {
			if (methods.TryGetValue((type, name, count), out var found))
				return found;
			for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
			return methods[(type, name, count)] = found;
		}
	}
}
