// The engine's part of the game, and no more: the scenes and prefabs that the scripts name, built in
// code (scenes and prefabs are not files here; art is a blank placeholder). The tests build their
// scenes through this same code.
using System.Linq;
using UnityEngine;

public static class Game {
	/// <summary>
	/// The player prefab's name, which Begin saves as PLAYER_ANIMAL so that
	/// Master_Join.Create_Player networks this prefab; its ragdoll is registered as Wolf_Ragdoll.
	/// </summary>
	public const string Animal = "Wolf";
	/// <summary>
	/// The remote client that owns players made by Arrive, also passed in Program's RPC calls.
	/// </summary>
	public static readonly PhotonPlayer Other = new PhotonPlayer(2);

	/// <summary>
	/// Registers the two scene builders, forty textures (female_v1_1 to female_v1_20 and
	/// female_add_1 to female_add_20) and the player and ragdoll prefabs; nothing enters the scene
	/// until a scene loads.
	/// </summary>
	public static void Setup () {
		Engine.Scene("Default", () => new GameObject("Default").AddComponent<Default>());
		Engine.Scene("GroupFight_Scene_Main", BuildMain);
		for (int i = 1; i <= 20; i++) {
			Engine.Asset("female_v1_" + i, new Texture2D { name = "female_v1_" + i });
			Engine.Asset("female_add_" + i, new Texture2D { name = "female_add_" + i });
		}
		BuildPlayer();
	}

	// A new stand-in with the saved data the game starts from.
	public static void Begin () {
		Engine.Reset();
		// Reset also empties the scene builders and assets, so Setup must come after it.
		Setup();
		PlayerPrefs.SetString("PLAYER_ANIMAL", Animal);
		// TERRAIN 0 selects the only spawn point that BuildMain gives Master_Join.
		PlayerPrefs.SetInt("TERRAIN", 0);
		PlayerPrefs.SetInt("NETWORK", 1);
	}

	// Runs from the splash until the local player is created and its terrain check has passed.
	public static GameObject Play () {
		Application.LoadLevel("Default");
		// The player must exist after a fixed 1.5 s of frames, or FindWithTag gives null; prefabs
		// are out of the scene, so the Player-tagged prefab is never what this finds.
		Engine.Run(1.5f);
		return GameObject.FindWithTag("Player");
	}

	// Another client's player arrives where its first packet says it stands.
	public static GameObject Arrive (Vector3 position) {
		var other = PhotonNetwork.InstantiateFor(Other, Animal, position, Quaternion.identity);
		other.GetComponent<PhotonView>().Deserialize(new object[] { CharacterState.Idle, 0, 100f, 1f, position, Quaternion.identity });
		return other;
	}

	static void BuildMain () {
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 5, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<GrayscaleEffect>().enabled = false;
		var spawn = new GameObject("Spawn Point");
		spawn.transform.position = new Vector3(2, 0, 3);
		// create_position has a single entry, so only terrain index 0 is valid.
		new GameObject("Master_Join").AddComponent<Master_Join>().create_position = new[] { spawn.transform };
		new GameObject("Terrain") { tag = "Terrain" };
		new GameObject("Button Attack");
		new GameObject("Joystick") { tag = "NGUI_JOYSTICK" }.AddComponent<UIJoystick>();
		new GameObject("Label Count").AddComponent<UILabel>().enabled = false;
	}

	/// <summary>
	/// The constructor puts the object in the scene and Engine.Asset takes it out and flags it.
	/// Because this happens before the caller adds components, AddComponent's Awake call skips it,
	/// and scene queries never find it. Its asset key is the same string as its name.
	/// </summary>
	static GameObject Prefab (string name) {
		var prefab = new GameObject(name);
		Engine.Asset(name, prefab);
		return prefab;
	}

	static GameObject Child (GameObject parent, string name) {
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Clips("player_sound_", 8) gives clips named player_sound_0 through player_sound_7.
	/// </summary>
	static AudioClip[] Clips (string name, int count) => Enumerable.Range(0, count).Select(i => new AudioClip { name = name + i }).ToArray();

	static void Skin (GameObject parent) {
		// The player and the ragdoll each get a Body and a Head child carrying the same three
		// components.
		foreach (var part in new[] { "Body", "Head" }) {
			var child = Child(parent, part);
			child.AddComponent<SkinnedMeshRenderer>();
			child.AddComponent<ExtraShaders_Dissolve>();
			child.AddComponent<m>();
		}
	}

	static void BuildPlayer () {
		var player = Prefab(Animal);
		player.tag = "Player";
		player.AddComponent<PhotonView>();
		var controller = player.AddComponent<ThirdPersonController>();
		player.AddComponent<ThirdPersonNetwork>();
		player.AddComponent<RPC_Damage>();
		player.AddComponent<PlayerSound>().audio_clip = Clips("player_sound_", 8);
		player.AddComponent<CharacterController>();
		player.AddComponent<Collider>();
		var clips = new[] { "idle", "walk", "run", "death", "attack" }.Select(n => new AnimationClip { name = n, length = 1f }).ToArray();
		player.AddComponent<Animation>().clips = clips;
		// The clips array runs idle, walk, run, death, attack, so indices 0 to 4 match these five
		// fields.
		controller.idleAnimation = clips[0];
		controller.walkAnimation = clips[1];
		controller.runAnimation = clips[2];
		controller.deathAnimation = clips[3];
		controller.attackAnimation = clips[4];
		controller.attackAnimation_a = new[] { clips[4] };
		controller.BloodEffect = controller.BloodEffect2 = Prefab("Blood");
		player.AddComponent<SwiftShadow>();
		player.AddComponent<Vibration>();
		var nameTag = Child(player, "Name Tag");
		nameTag.AddComponent<PhotonView>();
		nameTag.AddComponent<UILabel>();
		nameTag.AddComponent<ChatParticipant>();
		var hud = Child(player, "HUD Point");
		hud.AddComponent<HUDText>();
		hud.AddComponent<HUDText_Point>();
		Skin(player);

		var ragdoll = Prefab(Animal + "_Ragdoll");
		ragdoll.AddComponent<PhotonView>();
		ragdoll.AddComponent<Ragdoll_Network>();
		ragdoll.AddComponent<Ragdoll_Player>();
		ragdoll.AddComponent<Ragdoll_Sound>().audio_clip = Clips("ragdoll_sound_", 3);
		ragdoll.AddComponent<Rigidbody>();
		Skin(ragdoll);
		// The ragdoll lies outside the player's tree, so copies of the player keep pointing at
		// this prefab, whose name Master_Join.Create_Player_Ragdoll passes to
		// PhotonNetwork.Instantiate.
		controller.ragdoll = ragdoll;
	}
}
