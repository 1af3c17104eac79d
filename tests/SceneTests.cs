/*
 * Checks scene flow: the splash moving on to the main scene, MoveScene's fade and loading object,
 * and how and where the local player is created on joining.
 */
using UnityEngine;
using Xunit;

public class SceneTests : GameTest {
	[Fact]
	public void Splash_loads_the_main_scene_at_once_or_after_three_seconds_in_Korean () {
		Application.LoadLevel("Default");
		// Two frames are enough in the default language; with Korean the splash stays for about
		// three seconds.
		Engine.Run(2 / 60f);
		Assert.Equal("GroupFight_Scene_Main", Application.loadedLevelName);

		Game.Begin();
		Application.systemLanguage = SystemLanguage.Korean;
		Application.LoadLevel("Default");
		Engine.Run(2.9f);
		Assert.Equal("Default", Application.loadedLevelName);
		Engine.Run(0.2f);
		Assert.Equal("GroupFight_Scene_Main", Application.loadedLevelName);
	}

	[Fact]
	public void Move_Scene_fades_shows_the_loading_object_and_loads_once () {
		Probe.seen.Clear();
		var camera = new GameObject("Camera");
		var move = camera.AddComponent<MoveScene>();
		new GameObject("Fade") { tag = "FadeInOut" }.AddComponent<Probe>();
		move.loading_process = new GameObject("Loading");
		Engine.Asset("Loading", move.loading_process);
		move.loading_process.AddComponent<Probe>();

		// The second Move_Scene is ignored: only one fade, one loading object near two seconds,
		// and the first scene loaded.
		camera.SendMessage("Move_Scene", "GroupFight_Scene_Main");
		camera.SendMessage("Move_Scene", "Default");
		Engine.Run(1.9f);
		Assert.Equal(new[] { "Fade Awake", "Fade fadeOut" }, Probe.seen);
		Engine.Run(0.2f);
		Assert.Equal(new[] { "Fade Awake", "Fade fadeOut", "Loading(Clone) Awake" }, Probe.seen);
		Assert.Equal("GroupFight_Scene_Main", Application.loadedLevelName);
	}

	[Fact]
	public void Join_creates_the_local_player_from_PLAYER_ANIMAL_at_the_TERRAIN_spawn_point () {
		var player = Game.Play();

		// The local player is a Wolf clone owned by this client and placed at the spawn point.
		Assert.Equal("Wolf(Clone)1001", player.name);
		Assert.True(player.GetComponent<PhotonView>().isMine);
		Assert.Equal(GameObject.Find("Spawn Point").transform.position, player.transform.position);
	}
}
