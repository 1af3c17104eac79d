// Stand-in for the Unity 4 engine's runtime services: Debug, Time, Input, PlayerPrefs (kept in
// memory), Application, layers, Resources, Ping, the Android device bridge and the attributes.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace UnityEngine {
	public static class Debug {
		public static readonly List<string> history = new List<string>();

		public static void Log (object message) {
			history.Add(message + "");
			Console.WriteLine(message);
		}

		public static void LogError (object message) => Log("Error: " + message);
	}

	public static class Time {
		public static float time;
		public static float deltaTime = 1f / 60f;
		public static int frameCount;
	}

	// Axes, held buttons and keys, buttons pressed this frame and the touch count, as the host sets them.
	public static class Input {
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<string> buttons = new HashSet<string>();
		public static readonly HashSet<string> buttonsDown = new HashSet<string>();
		public static readonly HashSet<string> keys = new HashSet<string>();
		public static int touchCount;

		public static float GetAxis (string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
		public static float GetAxisRaw (string axisName) => GetAxis(axisName);
		public static bool GetButton (string buttonName) => buttons.Contains(buttonName);
		public static bool GetButtonDown (string buttonName) => buttonsDown.Contains(buttonName);
		public static bool GetKey (string name) => keys.Contains(name);
	}

	// A key read as another type than it was saved gives the default, as in the engine.
	public static class PlayerPrefs {
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt (string key) => values.TryGetValue(key, out var value) && value is int i ? i : 0;
		public static void SetInt (string key, int value) => values[key] = value;
		public static string GetString (string key) => values.TryGetValue(key, out var value) && value is string s ? s : "";
		public static void SetString (string key, string value) => values[key] = value;
	}

	public enum RuntimePlatform {
		OSXEditor,
		Android,
		LinuxPlayer
	}

	public enum SystemLanguage {
		English,
		Korean
	}

	// A level loads at the end of the frame that asks for it.
	public static class Application {
		public static string loadedLevelName { get; internal set; } = "";
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		internal static AsyncOperation loading;

		public static void LoadLevel (string name) => LoadLevelAsync(name);
		public static AsyncOperation LoadLevelAsync (string levelName) => loading = new AsyncOperation { scene = levelName };
	}

	public static class LayerMask {
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null, "Animal", "Ragdoll_No_Eat" };

		public static int NameToLayer (string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
		public static string LayerToName (int layer) => layer >= 0 && layer < names.Length ? names[layer] ?? "" : "";
	}

	public static class Resources {
		public static Object Load (string path) => Engine.assets.TryGetValue(path, out var asset) ? asset : null;
	}

	// A real ping, answered before the constructor returns; time is -1 when no answer came.
	public sealed class Ping {
		public bool isDone => true;
		public int time { get; } = -1;

		public Ping (string address) {
			try {
				var reply = new System.Net.NetworkInformation.Ping().Send(address, 1000);
				if (reply.Status == IPStatus.Success)
					time = (int)reply.RoundtripTime;
			} catch (PingException e) {
				Debug.LogError(e.Message);
			}
		}
	}

	// Records each call made on the device's Java objects, as "object.method(arguments)".
	public class AndroidJavaObject {
		public static readonly List<string> calls = new List<string>();
		readonly string objectName;

		public AndroidJavaObject (string className) {
			objectName = className;
		}

		public T GetStatic<T> (string fieldName) => (T)(object)new AndroidJavaObject(objectName + "." + fieldName);

		public T Call<T> (string methodName, params object[] args) {
			Call(methodName, args);
			return (T)(object)new AndroidJavaObject(args.Length > 0 ? args[0] + "" : methodName);
		}

		public void Call (string methodName, params object[] args) => calls.Add(objectName + "." + methodName + "(" + string.Join(", ", args) + ")");
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base(className) {
		}
	}

	public static class Handheld {
		public static void Vibrate () => AndroidJavaObject.calls.Add("Handheld.Vibrate()");
	}

	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;

		public RequireComponent (Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}
}
