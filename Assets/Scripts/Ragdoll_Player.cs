/*
 * Applies the selected character texture to a networked ragdoll on every client. Start fills the
 * EncryptedPlayerPrefs key array, and then the owning client reads its selection and broadcasts
 * Set_ChangeTexture through its own hierarchy. It also sends the value by RPC to the other
 * clients, where Set_Ragdoll_Texture passes it to the matching views.
 */
using UnityEngine;

public class Ragdoll_Player : MonoBehaviour
{
    private PhotonView ScenePhotonView;
    // Use this for initialization
    void Start()
    {

        /* EncryptedPlayerPrefs에서 문자열키를 초기화하는 과정입니다. */
        EncryptedPlayerPrefs.keys = new string[11];
        // The keys are set before the owner's EncryptedPlayerPrefs.GetInt call below.
        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";
        EncryptedPlayerPrefs.keys[5] = "KEY_PLACEHOLDER_5";
        EncryptedPlayerPrefs.keys[6] = "KEY_PLACEHOLDER_6";
        EncryptedPlayerPrefs.keys[7] = "KEY_PLACEHOLDER_7";
        EncryptedPlayerPrefs.keys[8] = "KEY_PLACEHOLDER_8";
        EncryptedPlayerPrefs.keys[9] = "KEY_PLACEHOLDER_9";
        EncryptedPlayerPrefs.keys[10] = "KEY_PLACEHOLDER_10";

        ScenePhotonView = gameObject.GetComponent<PhotonView>(); 

		// Only the owner applies its own skin locally and sends it on, with its ownerId so
		// receivers can find the matching view.
		if( ScenePhotonView.isMine ) {

            int texture = EncryptedPlayerPrefs.GetInt("SELECT_PLAYER_CHARACTER");
			gameObject.BroadcastMessage ("Set_ChangeTexture", texture, SendMessageOptions.DontRequireReceiver);
            ScenePhotonView.RPC("Set_Ragdoll_Texture", PhotonTargets.Others, ScenePhotonView.ownerId, texture);
        }
    }

    [RPC]
    void Set_Ragdoll_Texture(int playerID,int texture)
    {
        // Every active PhotonView whose ownerId matches gets the texture, not only this ragdoll;
        // if none match, nothing changes.
        PhotonView[] views = FindObjectsOfType(typeof(PhotonView)) as PhotonView[];
        for (int i = 0; i < views.Length; i++)
        {
            if (views[i].ownerId == playerID)
            {
                views[i].BroadcastMessage("Set_ChangeTexture", texture, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
