/*
 * Covers the local player's ThirdPersonController and the scripts around it: moving and running,
 * status levels from prefs, defence, attacks on trigger-picked targets, damage and death over RPC,
 * kill rewards and levelling, respawn, hunting, healing and catching. Tests set prefs before
 * Game.Play so the player reads them on creation, then drive it with the joystick, keys, messages
 * or direct calls while the harness clock advances. Attack and kill results are read from logged
 * RPC lines, and deaths through prefs, the ragdoll clone and the destroyed player object.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest {
	static ThirdPersonController Controller (GameObject player) => player.GetComponent<ThirdPersonController>();

	/// <summary>
	/// Builds a bare prey on the Animal layer; the root name picks the hunger gain, and the tag
	/// OurWolf marks one the triggers skip.
	/// </summary>
	static Collider Prey (string rootName, string rootTag = "Untagged") {
		var prey = new GameObject(rootName) { tag = rootTag, layer = LayerMask.NameToLayer("Animal") };
		return prey.AddComponent<Collider>();
	}

	[Fact]
	public void Move_walks_by_the_joystick_camera_relative_once_the_terrain_check_passed () {
		// Loading the Default scene instead of calling Game.Play runs the normal start-up path.
		Application.LoadLevel("Default");
		Engine.Run(0.5f);
		// Turning the camera to +x makes camera-relative input visible: forward on the joystick
		// must become +x movement.
		Camera.main.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
		var player = GameObject.FindWithTag("Player");
		var start = player.transform.position;
		Joystick(0, 1);
		Engine.Run(0.5f);
		// Joystick input has no effect in the first half second.
		Assert.Equal(start, player.transform.position);

		Engine.Run(1f);
		// Once moving, the player covers more than 1 unit along x, keeps z and y, faces +x and
		// plays walk at speed 0.75.
		Assert.True(player.transform.position.x > start.x + 1);
		Assert.Equal(start.z, player.transform.position.z, 3);
		Assert.Equal(0f, player.transform.position.y);
		Assert.Equal(1f, player.transform.forward.x, 3);
		Assert.Equal(CharacterState.Walking, Controller(player)._characterState);
		Assert.Equal(0.75f, player.GetComponent<Animation>()["walk"].speed);

		// A remote arrival is not moved by the local joystick.
		var other = Game.Arrive(new Vector3(-3, 0, 0));
		Engine.Run(0.5f);
		Assert.Equal(new Vector3(-3, 0, 0), other.transform.position);
	}

	[Fact]
	public void Running_needs_stamina_slows_with_hunger_and_stops_while_eating () {
		var controller = Controller(Game.Play());
		// With hungry at 500 and left shift held, the player runs at speed 5.
		controller.hungry = 500;
		Input.keys.Add("left shift");
		Joystick(0, 1);
		Engine.Run(2f);
		Assert.Equal(CharacterState.Running, controller._characterState);
		Assert.Equal(5f, controller.GetSpeed(), 3);

		// The controller keeps the Eating state, and eating moves slower than running.
		controller._characterState = CharacterState.Eating;
		Engine.Frame();
		Assert.Equal(CharacterState.Eating, controller._characterState);
		Assert.True(controller.GetSpeed() < 5);

		// With no stamina the player drops back to walking at speed 2.
		controller.stamina = 0;
		Engine.Run(2f);
		Assert.Equal(CharacterState.Walking, controller._characterState);
		Assert.Equal(2f, controller.GetSpeed(), 3);
	}

	[Fact]
	public void Saved_status_levels_raise_damage_attack_speed_and_max_hp () {
		// Levels 10, 5 and 5 in slots 0, 2 and 3 give damage 3.3 on both the controller and
		// RPC_Damage, attack speed 1.5 and max hp 110; hp starts full at the new max.
		PlayerPrefs.SetInt("STATUS_LEVEL_0", 10);
		PlayerPrefs.SetInt("STATUS_LEVEL_2", 5);
		PlayerPrefs.SetInt("STATUS_LEVEL_3", 5);
		var player = Game.Play();
		var controller = Controller(player);

		Assert.Equal(3.3f, controller.damage, 4);
		Assert.Equal(3.3f, player.GetComponent<RPC_Damage>().player_damage, 4);
		Assert.Equal(1.5f, controller.attackAnimationSpeed, 4);
		Assert.Equal(110f, controller.hpmax, 3);
		Assert.Equal(110f, controller.hp, 3);
	}

	[Fact]
	public void Defence_lowers_damage_and_a_negative_level_leaves_one_max_hp () {
		PlayerPrefs.SetInt("STATUS_LEVEL_1", 25);
		var controller = Controller(Game.Play());
		// Defence 25 turns 20 damage into 15; the Set_HP test below has defence 50 turning 40 into
		// 20.
		controller.Damage(20);
		Assert.Equal(85f, controller.hp, 3);

		Game.Begin();
		// Set after Game.Begin so the next player reads -1, which leaves both max hp and hp at 1.
		PlayerPrefs.SetInt("STATUS_LEVEL_1", -1);
		controller = Controller(Game.Play());
		Assert.Equal(1f, controller.hpmax);
		Assert.Equal(1f, controller.hp);
	}

	[Fact]
	public void Fire3_attacks_the_target_the_triggers_picked_at_half_the_clip_and_ends_at_its_end () {
		var player = Game.Play();
		var other = Game.Arrive(new Vector3(3, 0, 4));
		// The trigger message picks the arrival as the target before Fire3 is pressed.
		player.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
		Input.buttonsDown.Add("Fire3");
		Engine.Run(0.4f);
		Assert.Equal(CharacterState.Attack, Controller(player)._characterState);
		// At 0.4 seconds the attack is running but no damage RPC has gone out; by 0.6 one is sent,
		// and by 1.1 the state is Idle with still only one.
		Assert.Equal(0, Logged("RPC Net_Damage to player 2"));

		Engine.Run(0.2f);
		Assert.Equal(1, Logged("RPC Net_Damage to player 2"));
		Engine.Run(0.5f);
		Assert.Equal(CharacterState.Idle, Controller(player)._characterState);
		Assert.Equal(1, Logged("RPC Net_Damage to player 2"));
	}

	[Fact]
	public void Triggers_drop_a_target_that_left_and_skip_our_wolves () {
		var player = Game.Play();
		var other = Game.Arrive(new Vector3(3, 0, 4)).GetComponent<Collider>();
		// The OurWolf-tagged prey is skipped and the exit drops the arrival, so the attack deals
		// no damage.
		player.SendMessage("OnTriggerEnter", Prey("Fox", "OurWolf"));
		player.SendMessage("OnTriggerEnter", other);
		player.SendMessage("OnTriggerExit", other);
		Input.buttonsDown.Add("Fire3");
		Engine.Run(1.2f);
		Assert.Equal(0, Logged("Net_Damage"));

		// OnTriggerStay picks the target as well, and the next attack reaches player 2.
		player.SendMessage("OnTriggerStay", Prey("Fox", "OurWolf"));
		player.SendMessage("OnTriggerStay", other);
		Input.buttonsDown.Add("Fire3");
		Engine.Run(1.2f);
		Assert.Equal(1, Logged("RPC Net_Damage to player 2"));
	}

	[Fact]
	public void Net_Damage_hurts_the_local_player_and_death_leaves_a_ragdoll () {
		// The Android platform lets the damage vibration reach AndroidJavaObject.
		Application.platform = RuntimePlatform.Android;
		var player = Game.Play();
		var other = Game.Arrive(new Vector3(3, 0, 4));
		// One 60 hit takes hp from 100 to 40, spawns two Blood clones and vibrates for 80.
		Hit(other, 60);
		Assert.Equal(40f, Controller(player).hp);
		Assert.Equal(2, Count("Blood(Clone)"));
		Assert.Contains("vibrator.vibrate(80)", AndroidJavaObject.calls);

		// Two more hits pass zero hp: both death counts become 1, meshes hide, a ragdoll spawns,
		// grayscale turns on, the killer gets Net_KillCount, and shadow and label go off; by the
		// next frame the player object is gone.
		Hit(other, 60);
		Hit(other, 60);
		Assert.Equal(1, PlayerPrefs.GetInt("DEATH_COUNT"));
		Assert.Equal(1, PlayerPrefs.GetInt("TOTAL_DEATHCOUNT"));
		Assert.All(player.GetComponentsInChildren<SkinnedMeshRenderer>(), r => Assert.False(r.enabled));
		Assert.Equal(1, Count("Wolf_Ragdoll(Clone)"));
		Assert.True(Camera.main.GetComponent<GrayscaleEffect>().enabled);
		Assert.Equal(1, Logged("RPC Net_KillCount to player 2"));
		Assert.False(player.GetComponent<SwiftShadow>().enabled);
		Assert.False(player.GetComponentInChildren<UILabel>().enabled);
		Engine.Frame();
		Assert.True(player == null);
	}

	[Fact]
	public void Net_KillCount_rewards_the_killer () {
		var player = Game.Play();
		var other = Game.Arrive(new Vector3(3, 0, 4));
		// Net_KillCount with 3 adds one kill and 120 points, shown as +POINT 120, and puts the
		// level-1 data string on the label.
		other.GetComponent<PhotonView>().RPC("Net_KillCount", PhotonNetwork.player, 3);

		Assert.Equal(1, PlayerPrefs.GetInt("TOTAL_KILLCOUNT"));
		Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_LEVEL"));
		Assert.Equal(0, PlayerPrefs.GetInt("PLAYER_LEVEL_POINT"));
		Assert.Equal(120, PlayerPrefs.GetInt("GAIN_KILL_POINT"));
		Assert.Equal(new[] { "+POINT 120" }, player.GetComponentInChildren<HUDText>().shown);
		Assert.Equal("Fight_Country_KoreaLv01", player.GetComponentInChildren<UILabel>().text);
	}

	[Fact]
	public void Level_up_needs_1_3_times_the_level_squared_and_stops_at_149 () {
		// Reaching level 11 costs 1.3 × 11² = 157.3: 156 falls short, and 160 levels up leaving 3.
		PlayerPrefs.SetInt("PLAYER_LEVEL", 10);
		PlayerPrefs.SetInt("PLAYER_LEVEL_POINT", 156);
		var player = Game.Play();
		player.SendMessage("Check_LevelUP");
		Assert.Equal(10, PlayerPrefs.GetInt("PLAYER_LEVEL"));
		PlayerPrefs.SetInt("PLAYER_LEVEL_POINT", 160);
		player.SendMessage("Check_LevelUP");
		Assert.Equal(11, PlayerPrefs.GetInt("PLAYER_LEVEL"));
		Assert.Equal(3, PlayerPrefs.GetInt("PLAYER_LEVEL_POINT"));

		Game.Begin();
		// At 149 no amount of points raises the level.
		PlayerPrefs.SetInt("PLAYER_LEVEL", 149);
		PlayerPrefs.SetInt("PLAYER_LEVEL_POINT", 1000000);
		Game.Play().SendMessage("Check_LevelUP");
		Assert.Equal(149, PlayerPrefs.GetInt("PLAYER_LEVEL"));
	}

	[Fact]
	public void Kill_points_are_100_plus_10_a_level_the_dead_was_above () {
		// At level 5, a level-2 kill gives the base 100 and a level-9 kill gives 100 + 10 × 4 =
		// 140, so the total is 240.
		PlayerPrefs.SetInt("PLAYER_LEVEL", 5);
		Game.Play();
		var view = Game.Arrive(new Vector3(3, 0, 4)).GetComponent<PhotonView>();
		view.RPC("Net_KillCount", PhotonNetwork.player, 2);
		Assert.Equal(100, PlayerPrefs.GetInt("GAIN_KILL_POINT"));
		view.RPC("Net_KillCount", PhotonNetwork.player, 9);
		Assert.Equal(240, PlayerPrefs.GetInt("GAIN_KILL_POINT"));
	}

	[Theory]
	[InlineData(0, "", "Fight_Country_Korea")]
	[InlineData(8, "Fight_Country_USA", "Fight_Country_USALv02Lv02")]
	[InlineData(12, "", "Fight_Country_KoreaLv03")]
	public void Level_text_repeats_the_level_header_by_the_level_within_its_six (int level, string country, string data) {
		PlayerPrefs.SetInt("PLAYER_LEVEL", level);
		PlayerPrefs.SetString("PLAYER_COUNTRY", country);
		// In these cases an empty country falls back to Korea.
		Assert.Equal(data, Game.Play().GetComponent<RPC_Damage>().Send_Data());
	}

	[Fact]
	public void Set_Live_moves_the_player_to_the_spawn_point_and_shows_it_after_0_8_seconds () {
		var player = Game.Play();
		var controller = Controller(player);
		// Puts the player in its dead look first: low hp, no control, dissolve off, grayscale on,
		// shadow and chat off.
		player.transform.position = new Vector3(9, 0, 9);
		controller.hp = 10;
		controller.isControllable = false;
		player.SendMessage("Set_ExtraShaders_Dissolve", false);
		Camera.main.GetComponent<GrayscaleEffect>().enabled = true;
		player.GetComponent<SwiftShadow>().enabled = false;
		player.GetComponentInChildren<ChatParticipant>().Set_OnOff(false);

		// Set_Live moves to the spawn point and refills hp at once, but the meshes stay hidden at
		// 0.75 seconds; by 0.85 control, meshes, shadow and label are back and grayscale is off.
		player.SendMessage("Set_Live");
		Assert.Equal(GameObject.Find("Spawn Point").transform.position, player.transform.position);
		Assert.Equal(100f, controller.hp);
		Engine.Run(0.75f);
		Assert.False(player.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
		Engine.Run(0.1f);
		Assert.True(controller.isControllable);
		Assert.All(player.GetComponentsInChildren<SkinnedMeshRenderer>(), r => Assert.True(r.enabled));
		Assert.False(Camera.main.GetComponent<GrayscaleEffect>().enabled);
		Assert.True(player.GetComponent<SwiftShadow>().enabled);
		Assert.True(player.GetComponentInChildren<UILabel>().enabled);
	}

	[Fact]
	public void Hunting_restores_hunger_by_prey_up_to_1000_and_heals_10_up_to_max () {
		var controller = Controller(Game.Play());
		controller.hungry = 990;
		controller.hp = 50;
		// 990 plus a cow's 90 is capped at 1000, and the hunt heals 10.
		controller.Hunting(Prey("Cow"));
		Assert.Equal(1000f, controller.hungry);
		Assert.Equal(60f, controller.hp);

		var table = new[] { ("Chicken", 15), ("Chicken_Black", 15), ("Chicken_BW", 15), ("Chicken_TwoTone", 15), ("Chicken_WHITE", 15),
			("Rabbit_Brown", 30), ("Rabbit_White", 30), ("Boar", 45), ("Sheep", 60), ("Stag", 75), ("Horse", 90), ("Cow", 90), ("Fox", 0) };
		// Each root name gives its own gain from zero hunger, with Fox giving 0; thirteen more
		// hunts would heal 130 from 60, but hp is capped at 100.
		foreach (var (prey, gain) in table) {
			controller.hungry = 0;
			controller.Hunting(Prey(prey));
			Assert.Equal(gain, controller.hungry);
		}
		Assert.Equal(100f, controller.hp);
	}

	[Fact]
	public void Set_HP_refills_on_a_positive_heal_damages_through_defence_on_a_negative_one_and_kills_with_no_damage_dealer () {
		// Defence 50 halves damage, so Set_HP(-40) costs 20. Zero changes nothing, and a positive
		// value refills to max and sends Enabled_Eat to the main camera, which Probe records.
		PlayerPrefs.SetInt("STATUS_LEVEL_1", 50);
		var controller = Controller(Game.Play());
		Probe.seen.Clear();
		Camera.main.gameObject.AddComponent<Probe>();
		controller.Set_HP(-40);
		Assert.Equal(80f, controller.hp);
		controller.Set_HP(0);
		Assert.Equal(80f, controller.hp);
		controller.Set_HP(1);
		Assert.Equal(100f, controller.hp);
		Assert.Equal(new[] { "Main Camera Awake", "Main Camera Enabled_Eat" }, Probe.seen);

		// Nobody has hit this player: the death still completes.
		var player = controller.gameObject;
		// -200 is far past hp; by the next frame the player is gone, one ragdoll exists and
		// TOTAL_DEATHCOUNT is 1.
		controller.Set_HP(-200);
		Engine.Frame();
		Assert.True(player == null);
		Assert.Equal(1, Count("Wolf_Ragdoll(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("TOTAL_DEATHCOUNT"));
	}

	[Fact]
	public void Auto_heal_gives_5_hp_every_3_seconds_but_not_while_attacking () {
		var controller = Controller(Game.Play());
		controller.hp = 50;
		// No heal at 2.9 seconds, 5 hp by 3.1.
		Engine.Run(2.9f);
		Assert.Equal(50f, controller.hp);
		Engine.Run(0.2f);
		Assert.Equal(55f, controller.hp);

		controller.AttackON();
		Engine.Run(0.9f);
		Assert.Equal(55f, controller.hp);
	}

	[Fact]
	public void Check_Catch_Animal_catches_nothing_unless_eating () {
		var controller = Controller(Game.Play());
		// A hinge tagged Mouse is where a catch would attach; the controller is not eating, so
		// nothing is caught even with a Stag in its trigger.
		var hinge = new GameObject("Mouth") { tag = "Mouse" }.AddComponent<HingeJoint>();
		controller.OnTriggerEnter(Prey("Stag"));
		Assert.False(controller.Check_Catch_Animal());
		Assert.Null(hinge.connectedBody);
		Assert.Null(controller.catch_animal);
	}
}
