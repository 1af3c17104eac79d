/*
 * Joins a Photon room and spawns the local player. Start connects, joining the lobby starts a
 * random-room join, and entering a room runs Create_Player, which networks the prefab named by the
 * PLAYER_ANIMAL pref at the spawn slot picked by the TERRAIN pref.
 */
using UnityEngine;

public class Master_Join : MonoBehaviour {
	// Spawn point of each terrain, by the TERRAIN number.
	public Transform[] create_position;

	void Start () {
		PhotonNetwork.ConnectUsingSettings("1.0");
	}

	void OnJoinedLobby () {
		PhotonNetwork.JoinRandomRoom();
	}

	void OnJoinedRoom () {
		Debug.Log("OnJoinedRoom");
		Create_Player();
	}

	public Transform Create_Position ( int terrain ) {
		return create_position[terrain];
	}

	public void Create_Player () {
		// A missing TERRAIN pref reads as 0, the first slot; any other value must index
		// create_position.
		Transform Position_Transform = Create_Position(PlayerPrefs.GetInt("TERRAIN"));
		string Animals = PlayerPrefs.GetString("PLAYER_ANIMAL");
		PhotonNetwork.Instantiate(Animals, Position_Transform.position, Position_Transform.rotation, 0);
	}

	public void Create_Player_Ragdoll ( Transform player ) {
		ThirdPersonController controller = player.GetComponent<ThirdPersonController>();
		PhotonNetwork.Instantiate(controller.ragdoll.name, player.position, player.rotation, 0);
	}
}
