// Stand-in for NGUI's UILabel and UIJoystick and for the NGUI HUD Text add-on: a label's text, the
// joystick's position as the host sets it for a touch, and floating texts kept until their time is up.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UIJoystick : MonoBehaviour {
	public Vector2 position;
}

public class HUDText : MonoBehaviour {
	readonly List<(string text, float until)> entries = new List<(string, float)>();

	public string[] shown => entries.Select(e => e.text).ToArray();

	public void Add (object obj, Color c, float stayDuration) => entries.Add((obj + "", Time.time + stayDuration));

	void Update () => entries.RemoveAll(e => e.until <= Time.time);
}
