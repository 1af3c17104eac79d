using UnityEngine;

// The player's name tag: its own PhotonView carries the user data to every client.
public class ChatParticipant : MonoBehaviour {
	public string user_data;

	public void Set_OnOff ( bool flag ) {
		GetComponent<UILabel>().enabled = flag;
	}

	public void Set_Send_Set_User_DATA ( string data ) {
		GetComponent<PhotonView>().RPC("Set_User_DATA", PhotonTargets.AllBuffered, data);
	}

	[RPC]
	void Set_User_DATA ( string data ) {
		user_data = data;
		GetComponent<UILabel>().text = data;
	}
}
