// Stand-in for Photon Unity Networking (PUN 1) and its game server, for one client: a room is joined
// at once, RPCs that take in this client run here and the others are only logged, and the host
// makes other clients' objects arrive and feeds their packets.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PhotonPlayer {
	public readonly int ID;

	public PhotonPlayer (int id) {
		ID = id;
	}
}

public enum PhotonTargets {
	All,
	Others,
	AllBuffered
}

public class PhotonMessageInfo {
}

public class PhotonStream {
	readonly List<object> data;
	int read;
	public readonly bool isWriting;

	public PhotonStream (bool write, object[] incomingData) {
		isWriting = write;
		data = new List<object>(incomingData ?? new object[0]);
	}

	public void SendNext (object obj) => data.Add(obj);
	public object ReceiveNext () => data[read++];
	public object[] ToArray () => data.ToArray();
}

public static class PhotonNetwork {
	public static PhotonPlayer player = new PhotonPlayer(1);
	static int lastViewId;

	// The join callbacks go to every script, as PUN sends them.
	public static void ConnectUsingSettings (string gameVersion) => SendMonoMessage("OnJoinedLobby");
	public static void JoinRandomRoom () => SendMonoMessage("OnJoinedRoom");

	public static GameObject Instantiate (string prefabName, Vector3 position, Quaternion rotation, int group) => InstantiateFor(player, prefabName, position, rotation);

	// For the host: an object of that owner arrives; its views are his from Awake on.
	public static GameObject InstantiateFor (PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation) =>
		Engine.Copy((GameObject)Resources.Load(prefabName), position, rotation, copy => {
			foreach (var view in copy.GetComponentsInChildren<PhotonView>()) {
				view.viewID = owner.ID * 1000 + ++lastViewId;
				view.owner = owner;
			}
		});

	public static void Destroy (GameObject targetGo) => Object.Destroy(targetGo);

	static void SendMonoMessage (string methodName) {
		foreach (var g in Object.FindObjectsOfType(typeof(MonoBehaviour)).Select(m => ((MonoBehaviour)m).gameObject).Distinct().ToArray())
			g.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
	}

	internal static void Reset () {
		player = new PhotonPlayer(1);
		lastViewId = 0;
	}
}

public class PhotonView : MonoBehaviour {
	public int viewID;
	public PhotonPlayer owner;

	public int ownerId => owner == null ? 0 : owner.ID;
	public bool isMine => owner == PhotonNetwork.player;

	public void RPC (string methodName, PhotonTargets target, params object[] parameters) {
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered)
			Execute(methodName, parameters);
		else
			Debug.Log("RPC " + methodName + " to " + target + " of view " + viewID);
	}

	public void RPC (string methodName, PhotonPlayer targetPlayer, params object[] parameters) {
		if (targetPlayer == PhotonNetwork.player)
			Execute(methodName, parameters);
		else
			Debug.Log("RPC " + methodName + " to player " + targetPlayer.ID + " of view " + viewID);
	}

	void Execute (string methodName, object[] parameters) {
		foreach (var m in gameObject.GetComponents<MonoBehaviour>()) {
			var method = Engine.Method(m.GetType(), methodName, parameters.Length);
			if (method != null && method.IsDefined(typeof(RPC), false)) {
				method.Invoke(m, parameters);
				return;
			}
		}
		Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC] property!");
	}

	// For the host: the packet this view's owner sends, and one received from the owner.
	public object[] Serialize () => Stream(new PhotonStream(true, null)).ToArray();
	public void Deserialize (object[] packet) => Stream(new PhotonStream(false, packet));

	PhotonStream Stream (PhotonStream stream) {
		foreach (var m in gameObject.GetComponents<Photon.MonoBehaviour>())
			m.OnPhotonSerializeView(stream, new PhotonMessageInfo());
		return stream;
	}
}

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView => GetComponent<PhotonView>();

		public virtual void Awake () {
		}

		public virtual void Update () {
		}

		public virtual void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {
		}
	}
}
