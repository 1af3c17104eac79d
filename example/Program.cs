// Plays the game from its first scene, Default, through one fight: walk, attack another client's
// player, die by its hits, wait out the ragdoll, respawn and get a kill reward.
using System;
using UnityEngine;

public static class Program {
	public static void Main () {
		Game.Begin();
		// Set after Begin, because Engine.Reset puts the platform back to LinuxPlayer.
		Application.platform = RuntimePlatform.Android;
		var player = Game.Play();

		var joystick = GameObject.FindWithTag("NGUI_JOYSTICK").GetComponent<UIJoystick>();
		// Full forward on the joystick for 1 s, then centred for 0.5 s, before the position is
		// printed.
		joystick.position = new Vector2(0, 1);
		Engine.Run(1f);
		joystick.position = new Vector2(0, 0);
		Engine.Run(0.5f);
		Console.WriteLine("== walked to " + player.transform.position);

		var other = Game.Arrive(player.transform.position + new Vector3(1, 0, 1));
		// The trigger message is sent directly, with the other player's collider as its value.
		player.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
		// Engine.Frame clears buttonsDown at the end of each frame, so Fire3 counts as a single
		// one-frame press.
		Input.buttonsDown.Add("Fire3");
		Engine.Run(1.2f);

		var otherView = other.GetComponent<PhotonView>();
		// A destroyed object tests false, so Net_Damage goes out with 30f every 0.5 s until the
		// player object is destroyed.
		while (player) {
			otherView.RPC("Net_Damage", PhotonNetwork.player, Game.Other, 30f);
			Engine.Run(0.5f);
		}
		Engine.Run(4f);
		Console.WriteLine("== ragdoll: " + GameObject.Find("Label Count").GetComponent<UILabel>().text);
		Engine.Run(8f);

		// The dead object is gone, so this finds whichever active Player-tagged object exists now.
		player = GameObject.FindWithTag("Player");
		otherView.RPC("Net_KillCount", PhotonNetwork.player, 3);
		Engine.Run(0.5f);

		Console.WriteLine("== player " + player.name + " hp " + player.GetComponent<ThirdPersonController>().hp + " at " + player.transform.position);
		Console.WriteLine("== deaths " + PlayerPrefs.GetInt("DEATH_COUNT") + ", kills " + PlayerPrefs.GetInt("TOTAL_KILLCOUNT") + ", level " + PlayerPrefs.GetInt("PLAYER_LEVEL") + ", kill points " + PlayerPrefs.GetInt("GAIN_KILL_POINT"));
		Console.WriteLine("== name tag \"" + player.GetComponentInChildren<UILabel>().text + "\", shown \"" + string.Join(", ", player.GetComponentInChildren<HUDText>().shown) + "\"");
		Console.WriteLine("== device calls: " + string.Join(", ", AndroidJavaObject.calls));
	}
}
