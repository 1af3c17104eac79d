// Stand-in for the Unity 4 engine's built-in components and assets: plain physics, animation,
// audio, drawing, cameras and the immediate-mode GUI, doing the least that the scripts rely on.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
	}

	// Moves its transform; the ground is the plane y = 0, where a move stops and reports
	// CollidedBelow (isGrounded).
	public class CharacterController : Collider {
		public bool detectCollisions = true;
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get; private set; }

		public CollisionFlags Move (Vector3 motion) {
			var from = transform.position;
			var to = from + motion;
			var flags = CollisionFlags.None;
			if (to.y <= 0) {
				to.y = 0;
				flags = CollisionFlags.CollidedBelow;
			}
			transform.position = to;
			velocity = (to - from) / Time.deltaTime;
			isGrounded = flags == CollisionFlags.CollidedBelow;
			return flags;
		}
	}

	[System.Flags]
	public enum CollisionFlags {
		None = 0,
		CollidedBelow = 4
	}

	public class ControllerColliderHit {
	}

	// Keeps the sum of the forces given.
	public class Rigidbody : Component {
		public Vector3 force { get; private set; }

		public void AddForce (Vector3 force) => this.force += force;
	}

	public class HingeJoint : Component {
		public Rigidbody connectedBody;
	}

	public class AnimationClip : Object {
		public float length = 1f;
	}

	public class AnimationState {
		public string name;
		public float speed = 1f;
		public float time;
		public float length;
		internal bool playing;
	}

	// One state a clip; a played state runs at its speed and stops at the clip's length.
	public class Animation : Behaviour {
		public AnimationClip[] clips = new AnimationClip[0];
		Dictionary<string, AnimationState> states;

		Dictionary<string, AnimationState> States => states ??= clips.ToDictionary(c => c.name, c => new AnimationState { name = c.name, length = c.length });

		public AnimationState this[string name] => States.TryGetValue(name, out var state) ? state : null;
		public bool isPlaying => States.Values.Any(s => s.playing);

		public void CrossFade (string animation) {
			var state = this[animation];
			if (state == null) {
				Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			foreach (var other in States.Values.Where(s => s != state))
				other.playing = false;
			if (!state.playing) {
				state.time = 0;
				state.playing = true;
			}
		}

		internal void Advance (float deltaTime) {
			foreach (var state in States.Values.Where(s => s.playing))
				if ((state.time += deltaTime * state.speed) >= state.length) {
					state.time = state.length;
					state.playing = false;
				}
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public float volume = 1f;
		public float panLevel = 1f;
		public bool isPlaying { get; private set; }

		public void Play () => isPlaying = clip;
		public void Stop () => isPlaying = false;
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
	}

	public class Material : Object {
		readonly Dictionary<string, float> floats;
		public Texture mainTexture;

		public Material (Material source) {
			floats = source is null ? new Dictionary<string, float>() : new Dictionary<string, float>(source.floats);
			mainTexture = source?.mainTexture;
		}

		public void SetFloat (string name, float value) => floats[name] = value;
		public float GetFloat (string name) => floats.TryGetValue(name, out var value) ? value : 0f;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		Material own;

		// The object's own copy of the shared material, made on first use.
		public Material material { get => own ??= new Material(sharedMaterial); set => own = value; }
	}

	public class SkinnedMeshRenderer : Renderer {
	}

	public class GUISkin : Object {
	}

	public class GUIText : Behaviour {
	}

	public class GUITexture : Behaviour {
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;

		// The first enabled camera tagged MainCamera.
		public static Camera main => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
		public static Camera mainCamera => main;

		// A plain perspective projection: pixels from the bottom left, z the depth in front.
		public Vector3 WorldToScreenPoint (Vector3 position) {
			var p = transform.InverseTransformPoint(position);
			float focal = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector3(Screen.width / 2f + p.x / p.z * focal, Screen.height / 2f + p.y / p.z * focal, p.z);
		}
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	// Keeps each drawn rectangle, in screen space, for the host; the frame clears them before OnGUI.
	public static class GUI {
		public static GUISkin skin;
		public static readonly List<Rect> drawn = new List<Rect>();
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;

		public static void BeginGroup (Rect position) {
			groups.Push(offset);
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}

		public static void EndGroup () => offset = groups.Pop();

		public static void DrawTexture (Rect position, Texture image) => drawn.Add(new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height));
	}
}
