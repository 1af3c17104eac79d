/*
 * Exercises single components outside the network flow: the dissolve shader driver, HP bars and
 * their on/off switch, the floating name, skin numbers, the sound player, the point shop, the
 * particle loader, the ping test, SimpleMove, vibration and the delayed player check. Most tests
 * build a bare GameObject, add the component, step the harness a frame or some seconds, and read
 * back drawn GUI rectangles, logs, prefs or recorded calls. Shop builds the camera the shop relies
 * on before the buy button starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest {
	/// <summary>
	/// Records the time of the latest _CheckForPlayers call in place of the base check; -1 means it
	/// has not run yet.
	/// </summary>
	public class CheckProbe : AiBehaviorsCheckForPlayers {
		public float checkedAt = -1;
		public override void _CheckForPlayers () => checkedAt = Time.time;
	}

	[Fact]
	public void Dissolve_raises_the_slice_amount_over_time_and_resets () {
		var dissolve = Game.Play().GetComponentInChildren<ExtraShaders_Dissolve>();
		Engine.Run(1f);
		float slice = dissolve.m_Mat.GetFloat("_SliceAmount");
		// The slice amount follows m_fTime, and one more second adds 0.3 to it.
		Assert.Equal(slice, dissolve.m_fTime);
		Engine.Run(1f);
		Assert.Equal(slice + 0.3f, dissolve.m_Mat.GetFloat("_SliceAmount"), 3);
		// RequireReceiver raises an error if no component answers Dissolve_Reset; the reset puts
		// the slice back at 0.
		dissolve.SendMessage("Dissolve_Reset", SendMessageOptions.RequireReceiver);
		Assert.Equal(0f, dissolve.m_Mat.GetFloat("_SliceAmount"));
	}

	[Fact]
	public void HP_bars_are_sized_by_hp_near_the_player_and_switch_off_with_the_radar () {
		var player = Game.Play();
		var deer = new GameObject("Deer");
		deer.transform.position = player.transform.position + new Vector3(1, 0, 0);
		var status = deer.AddComponent<Characters_Status>();
		status.hpmax = 80;
		status.hp = 20;
		deer.AddComponent<CharacterHUD>().character6 = status;
		var radar = new GameObject("Radar").AddComponent<RadarArrows>();
		var onOff = radar.gameObject.AddComponent<CharacterHUD_OnOff>();
		Engine.Frame();
		// hp 20 of 80 is a quarter and draws a single bar 10 wide for a deer one unit from the
		// player.
		Assert.Equal(10f, GUI.drawn.Single().width);

		// Switching off stops the bars and disables the radar; switching on brings both back.
		onOff.CharacterHUD_SetOnOff(false);
		Engine.Frame();
		Assert.Empty(GUI.drawn);
		Assert.False(radar.enabled);
		onOff.CharacterHUD_SetOnOff(true);
		Engine.Frame();
		Assert.Single(GUI.drawn);
		Assert.True(radar.enabled);
	}

	[Fact]
	public void HP_bars_hide_far_from_the_player_or_out_of_view () {
		var player = Game.Play();
		var deer = new GameObject("Deer");
		deer.AddComponent<CharacterHUD>().character3 = player.GetComponent<ThirdPersonController>();
		// Eleven units away is too far to draw. Then the deer sits 3 units behind the camera with
		// the player on it, so distance passes but it is out of view.
		deer.transform.position = player.transform.position + new Vector3(0, 0, 11);
		Engine.Frame();
		Assert.Empty(GUI.drawn);
		deer.transform.position = Camera.main.transform.position - new Vector3(0, 0, 3);
		player.transform.position = deer.transform.position;
		Engine.Frame();
		Assert.Empty(GUI.drawn);
	}

	[Fact]
	public void Floating_name_shows_player_one () {
		Game.Play();
		var name = new GameObject("Name");
		var hud = name.AddComponent<HUDText>();
		name.AddComponent<NewBehaviourScript>();
		Engine.Run(2f);
		// Over two seconds every string the HUDText showed is this same name.
		Assert.Equal("player_one", hud.shown.Distinct().Single());
	}

	[Fact]
	public void Skin_number_picks_the_texture () {
		var skin = Game.Play().GetComponentInChildren<m>();
		// Skin numbers 0, 25 and 41 map to the texture names listed beside them.
		foreach (var (number, texture) in new[] { (0, "female_v1_1"), (25, "female_v1_6"), (41, "female_add_2") }) {
			skin.Set_ChangeTexture(number);
			Assert.Equal(texture, skin.renderer.material.mainTexture.name);
		}
	}

	[Fact]
	public void PlayerSound_plays_loops_checks_and_stops_clips () {
		var sound = new GameObject("Sound").AddComponent<PlayerSound>();
		sound.audio_clip = new[] { new AudioClip { name = "a" }, new AudioClip { name = "b" } };
		var source = sound.GetComponent<AudioSource>();
		// Index 1 with loop true plays clip b looping; Check_AudioPlay stops it when its last
		// argument is false and plays it again when true.
		sound.SetAudioPlay2(1, true, 0);
		Assert.True(source.isPlaying && source.loop);
		Assert.Equal("b", source.clip.name);
		sound.Check_AudioPlay(1, true, false);
		Assert.False(source.isPlaying);
		sound.Check_AudioPlay(1, true, true);
		Assert.True(source.isPlaying);
		// Index 0 switches the clip to a, while SetAudioPlay with 5, past the two clips, leaves it
		// as a.
		sound.Check_AudioPlay(0, false, true);
		Assert.Equal("a", source.clip.name);
		sound.SetAudioPlay(5, false);
		Assert.Equal("a", source.clip.name);
		sound.AudioStop();
		Assert.False(source.isPlaying);
	}

	static Select_Buy_Point Shop () {
		// Tagged MainCamera so Camera.main finds the PointShop; the frame lets Start run on every
		// component before a buy.
		var camera = new GameObject("Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<MoveScene>();
		camera.AddComponent<PointShop>();
		var button = new GameObject("Button").AddComponent<Select_Buy_Point>();
		Engine.Frame();
		return button;
	}

	[Fact]
	public void Point_shop_refuses_unpaid_buys_the_pack_when_paid_and_goes_back () {
		var button = Shop();
		Assert.Equal(10, Unibiller.AllPurchasableItems.Length);
		button.buy_number = 2;
		button.Check_Selected_Buy_Point();
		Assert.Equal(0, PlayerPrefs.GetInt("GAIN_KILL_POINT"));
		// Without payment the pack is refused and logged, and no points are added.
		Assert.Equal(1, Logged("Purchase of point_pack_2 refused: unpaid"));

		Unibiller.paid = true;
		button.Check_Selected_Buy_Point();
		Assert.Equal(20000, PlayerPrefs.GetInt("GAIN_KILL_POINT"));
		Unibiller.paid = false;

		// Back goes through MoveScene, which loads the main scene after about two seconds.
		Camera.main.GetComponent<PointShop>().Button_Back();
		Engine.Run(2.1f);
		Assert.Equal("GroupFight_Scene_Main", Application.loadedLevelName);
	}

	[Fact]
	public void Point_packs_give_their_points () {
		var button = Shop();
		Unibiller.paid = true;
		int[] points = { 5000, 12000, 20000, 30000, 50000, 600000, 1300000, 2100000, 3100000, 5100000 };
		for (int i = 0; i < points.Length; i++) {
			// Each pack adds to the points already saved, checked here on top of 7.
			PlayerPrefs.SetInt("GAIN_KILL_POINT", 7);
			button.buy_number = i;
			button.Check_Selected_Buy_Point();
			Assert.Equal(points[i] + 7, PlayerPrefs.GetInt("GAIN_KILL_POINT"));
		}
	}

	[Fact]
	public void LoadParticle_starts_after_2_seconds_and_creates_one_every_1_3 () {
		var spark = new GameObject("Spark");
		Engine.Asset("Spark", spark);
		new GameObject("Loader").AddComponent<LoadParticle>().particle = spark;
		// Nothing appears before 2 seconds, one clone just after, and a second 1.3 seconds later.
		Engine.Run(1.95f);
		Assert.Equal(0, Count("Spark(Clone)"));
		Engine.Run(0.1f);
		Assert.Equal(1, Count("Spark(Clone)"));
		Engine.Run(1.3f);
		Assert.Equal(2, Count("Spark(Clone)"));
	}

	[Fact]
	public void PingTest_pings_its_address_and_logs_the_time () {
		new GameObject("Ping").AddComponent<PingTest>().address = "127.0.0.1";
		Engine.Frame();
		// The last log line is the ping time, a non-negative integer.
		Assert.True(int.Parse(Debug.history.Last()) >= 0);
	}

	[Fact]
	public void SimpleMove_moves_by_the_axes_facing_relative_and_jumps_up_and_falls_back () {
		var mover = new GameObject("Mover");
		mover.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
		mover.AddComponent<CharacterController>();
		mover.AddComponent<SimpleMove>();
		Engine.Frame();
		// Facing +x, Vertical 1 moves 6 units along x in one second and none along z, so input is
		// taken relative to the mover's facing.
		Input.axes["Vertical"] = 1;
		Engine.Run(1f);
		Assert.Equal(6f, mover.transform.position.x, 3);
		Assert.Equal(0f, mover.transform.position.z, 3);
		Input.buttons.Add("Jump");
		Engine.Frame();
		// One jump frame: a jump speed of 8, less one frame of gravity 20 (20/60), times 1/60
		// seconds gives the height; after Jump is released the mover falls back to 0 within a
		// second.
		Assert.Equal((8f - 20f / 60) / 60, mover.transform.position.y, 4);
		Input.buttons.Clear();
		Engine.Run(1f);
		Assert.Equal(0f, mover.transform.position.y);
	}

	[Fact]
	public void Vibration_asks_the_vibrator_service_to_vibrate () {
		var phone = new GameObject("Phone");
		phone.AddComponent<Vibration>();
		Engine.Frame();
		// The Vibator message with 80 ends as one vibrate call on the Android vibrator service.
		phone.SendMessage("Vibator", 80);
		Assert.Equal("vibrator.vibrate(80)", AndroidJavaObject.calls.Last());
	}

	[Fact]
	public void Player_check_runs_one_second_after_start () {
		var probe = new GameObject("AI").AddComponent<CheckProbe>();
		Engine.Run(1f);
		// The check runs in the first frame after a one-second wait, at 1/60 + 1, so it has not
		// run at exactly 1.0.
		Assert.Equal(-1f, probe.checkedAt);
		Engine.Run(0.1f);
		Assert.Equal(1f / 60 + 1, probe.checkedAt, 2);
	}
}
