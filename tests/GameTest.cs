using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new stand-in holding the game's scenes, prefabs and first saved data.
public abstract class GameTest {
	protected GameTest () => Game.Begin();

	protected static int Count (string name) => Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name);
	protected static int Logged (string text) => Debug.history.Count(line => line.Contains(text));
	protected static void Hit (GameObject other, float damage) => other.GetComponent<PhotonView>().RPC("Net_Damage", PhotonNetwork.player, Game.Other, damage);
	protected static void Joystick (float x, float y) => GameObject.FindWithTag("NGUI_JOYSTICK").GetComponent<UIJoystick>().position = new Vector2(x, y);
}

// Records the messages it gets, for the scripts that send to objects the game would hold.
public class Probe : MonoBehaviour {
	public static readonly List<string> seen = new List<string>();

	void Awake () => seen.Add(name + " Awake");
	void fadeOut () => seen.Add(name + " fadeOut");
	void Enabled_Eat () => seen.Add(name + " Enabled_Eat");
}
