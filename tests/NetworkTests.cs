/*
 * Drives the multiplayer pieces through the game harness: a dying player's ragdoll, its respawn
 * countdown and dissolve, offline stripping of network parts, skin changes sent by RPC, and the
 * state packets that ThirdPersonNetwork and ThirdPersonNetwork2 write and read. Each test starts a
 * game, advances simulated time with Engine.Run or Engine.Frame, then checks scene objects,
 * components and saved prefs. Remote players come in with Game.Arrive, or through a view whose
 * owner is Game.Other, so their scripts take the remote path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTest {
	/// <summary>
	/// Reads the texture of the first skinned mesh under the object, which is what the skin checks
	/// compare.
	/// </summary>
	static Texture Skin (GameObject g) => g.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture;

	[Fact]
	public void Ragdoll_counts_down_dissolves_and_creates_the_player_again () {
		var player = Game.Play();
		// A 1000-point hit from the arriving player is far above the player's 100 hp, so one hit
		// kills and swaps the player for a ragdoll tagged Player.
		Hit(Game.Arrive(new Vector3(3, 0, 4)), 1000);
		Engine.Run(0.5f);
		var ragdoll = GameObject.FindWithTag("Player");
		var label = GameObject.Find("Label Count").GetComponent<UILabel>();
		Assert.Equal("Wolf_Ragdoll(Clone)", ragdoll.name);
		// One death makes DEATH_COUNT 1, so the next test's rule gives 3 + 5 = 8 seconds; half a
		// second in, the label reads 7.
		Assert.Equal("Respawn: 7", label.text);
		Assert.Equal("female_v1_1", Skin(ragdoll).name);
		Assert.True(ragdoll.GetComponent<AudioSource>().isPlaying);
		Assert.StartsWith("ragdoll_sound_", ragdoll.GetComponent<AudioSource>().clip.name);

		// At 8.1 seconds the countdown is over and its label hidden, yet the ragdoll is still
		// there while it dissolves; 3.1 seconds more remove it and spawn a fresh player at the
		// spawn point with grayscale off.
		Engine.Run(7.6f);
		Assert.False(label.enabled);
		Assert.True(ragdoll);
		Engine.Run(3.1f);
		Assert.False(ragdoll);
		var again = GameObject.FindWithTag("Player");
		Assert.Equal("Wolf(Clone)1006", again.name);
		Assert.Equal(GameObject.Find("Spawn Point").transform.position, again.transform.position);
		Assert.False(Camera.main.GetComponent<GrayscaleEffect>().enabled);
	}

	[Fact]
	public void Respawn_countdown_is_3_seconds_and_5_a_death_up_to_60 () {
		Game.Play();
		// Two deaths give 3 + 5 × 2 = 13 seconds; twelve would give 63, which is capped at 60.
		foreach (var (deaths, seconds) in new[] { (2, 13f), (12, 60f) }) {
			PlayerPrefs.SetInt("DEATH_COUNT", deaths);
			var ragdoll = PhotonNetwork.Instantiate("Wolf_Ragdoll", Vector3.zero, Quaternion.identity, 0);
			// One frame lets the new ragdoll read DEATH_COUNT before the check.
			Engine.Frame();
			Assert.Equal(seconds, ragdoll.GetComponent<Ragdoll_Network>().time_destroy_max);
		}
	}

	[Fact]
	public void Offline_ragdoll_removes_its_view_and_network_script () {
		// With NETWORK at 0, the ragdoll removes its own Ragdoll_Network and PhotonView on its
		// first frame and drops its tag.
		PlayerPrefs.SetInt("NETWORK", 0);
		Game.Play();
		var ragdoll = PhotonNetwork.Instantiate("Wolf_Ragdoll", Vector3.zero, Quaternion.identity, 0);
		Engine.Frame();
		Assert.Null(ragdoll.GetComponent<Ragdoll_Network>());
		Assert.Null(ragdoll.GetComponent<PhotonView>());
		Assert.Equal("Untagged", ragdoll.tag);
	}

	[Fact]
	public void Ragdoll_Force_pushes_and_recreates_the_player_after_7_seconds () {
		Game.Play();
		var ragdoll = new GameObject("Ragdoll");
		// The view is owned by the local player. After one frame the body has a force, and the
		// replacement player appears only between 6.9 and 7.1 seconds, when the ragdoll goes and
		// grayscale is switched off.
		ragdoll.AddComponent<PhotonView>().owner = PhotonNetwork.player;
		var body = ragdoll.AddComponent<Rigidbody>();
		ragdoll.AddComponent<Ragdoll_Force>();
		Camera.main.GetComponent<GrayscaleEffect>().enabled = true;
		Engine.Frame();
		Assert.NotEqual(Vector3.zero, body.force);
		Engine.Run(6.9f);
		Assert.Single(Object.FindObjectsOfType(typeof(ThirdPersonController)));
		Engine.Run(0.2f);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(ThirdPersonController)).Length);
		Assert.False(ragdoll);
		Assert.False(Camera.main.GetComponent<GrayscaleEffect>().enabled);
	}

	[Fact]
	public void Ragdoll_skin_by_RPC_reaches_every_view_of_its_owner () {
		Game.Play();
		var other = Game.Arrive(new Vector3(3, 0, 4));
		var ragdoll = PhotonNetwork.InstantiateFor(Game.Other, "Wolf_Ragdoll", Vector3.zero, Quaternion.identity);
		Engine.Frame();
		// The RPC carries the owner's ID and skin number 21, and the skin lands both on the
		// ragdoll and on the owner's player object, which is another view of the same owner.
		ragdoll.GetComponent<PhotonView>().RPC("Set_Ragdoll_Texture", PhotonNetwork.player, Game.Other.ID, 21);
		Assert.Equal("female_v1_2", Skin(other).name);
		Assert.Equal("female_v1_2", Skin(ragdoll).name);
	}

	[Fact]
	public void ThirdPersonNetwork_sends_its_state_and_remote_copies_follow_bleed_and_die_once () {
		var player = Game.Play();
		var packet = player.GetComponent<PhotonView>().Serialize();
		// The packet is state, a zero, 100 (the starting hp), 1, position and rotation, in that
		// order; the Deserialize calls below use the same six-slot layout.
		Assert.Equal(new object[] { CharacterState.Idle, 0, 100f, 1f, player.transform.position, player.transform.rotation }, packet);

		var other = Game.Arrive(Vector3.zero);
		Assert.Equal("Target", other.tag);
		Assert.Null(other.GetComponent<CharacterController>());
		var view = other.GetComponent<PhotonView>();
		view.Deserialize(new object[] { CharacterState.Walking, 0, 80f, 1f, new Vector3(4, 0, 0), Quaternion.identity });
		// Lowering the third value from 100 to 80 spawns two Blood clones; within 0.2 seconds the
		// copy reaches the sent position and plays walk.
		Assert.Equal(2, Count("Blood(Clone)"));
		Engine.Run(0.2f);
		Assert.Equal(new Vector3(4, 0, 0), other.transform.position);
		Assert.True(other.GetComponent<Animation>()["walk"].time > 0);

		// A Death state with 0 in the third slot plays the death animation, and the dissolve is
		// switched off exactly once across the frames that follow.
		view.Deserialize(new object[] { CharacterState.Death, 0, 0f, 1f, new Vector3(4, 0, 0), Quaternion.identity });
		Engine.Run(0.5f);
		Assert.True(other.GetComponent<Animation>()["death"].time > 0);
		Assert.Equal(1, Logged("Set_ExtraShaders_Dissolve: False"));
	}

	[Fact]
	public void ThirdPersonNetwork2_sends_four_values_and_remote_copies_ease_toward_them () {
		Game.Play();
		var bear = new GameObject("Bear");
		// The bear is built inactive so every component and clip is in place before its scripts
		// wake on reactivation; owner Game.Other makes it a remote copy.
		bear.SetActive(false);
		bear.AddComponent<PhotonView>().owner = Game.Other;
		var controller = bear.AddComponent<ThirdPersonController2>();
		var walk = new AnimationClip { name = "walk" };
		controller.idleAnimation = controller.walkAnimation = controller.runAnimation = walk;
		controller.attackAnimation_a = new AnimationClip[0];
		controller.BloodEffect = controller.BloodEffect2 = (GameObject)Resources.Load("Blood");
		bear.AddComponent<Animation>().clips = new[] { walk };
		bear.AddComponent<CharacterController>();
		bear.AddComponent<ThirdPersonNetwork2>();
		bear.SetActive(true);
		var view = bear.GetComponent<PhotonView>();

		// This packet has four values, without the zero and the 1 of the six-value layout; 60
		// still spawns two Blood clones.
		view.Deserialize(new object[] { CharacterState.Walking, 60f, new Vector3(6, 0, 0), Quaternion.identity });
		Assert.Equal(2, Count("Blood(Clone)"));
		Engine.Frame();
		// One frame covers a twelfth of the 6-unit gap, 0.5, so remote copies ease toward the sent
		// position instead of jumping; Serialize then sends back the state, 60 and where the bear
		// now is.
		Assert.Equal(0.5f, bear.transform.position.x, 3);
		Assert.True(bear.GetComponent<Animation>()["walk"].time > 0);
		Assert.Equal("Target", bear.tag);
		Assert.Equal(new object[] { CharacterState.Walking, 60f, bear.transform.position, Quaternion.identity }, view.Serialize());
	}
}
