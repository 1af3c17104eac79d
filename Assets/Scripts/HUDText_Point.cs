/*
 * Adds the given text to the HUDText on this GameObject in yellow, passing 2f as Add's third
 * argument.
 */
using UnityEngine;

public class HUDText_Point : MonoBehaviour {
	public void Set_hudText_Point_ADD ( string text ) {
		GetComponent<HUDText>().Add(text, Color.yellow, 2f);
	}
}
