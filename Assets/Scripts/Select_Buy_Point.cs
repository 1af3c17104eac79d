/*
 * Sends buy_number to the main camera's Buy_Point handler when asked, and a missing receiver is
 * ignored.
 */
using UnityEngine;

[System.Serializable]
public class Select_Buy_Point : MonoBehaviour {
	public int buy_number;

	public virtual void Check_Selected_Buy_Point () {
		Camera.main.SendMessage ("Buy_Point", buy_number, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Main () {
	}

}
