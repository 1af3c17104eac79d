/*
 * Pings the configured address once at start and logs the round-trip time after the ping
 * completes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PingTest : MonoBehaviour
{
	public string address = "203.0.113.10";

	public PingTest ()
	{
	}
	
	public virtual void Start ()
	{
		StartCoroutine_Auto (PingGoogle ());
	}

	public virtual IEnumerator PingGoogle ()
	{
		Ping googPing = new Ping (address);
		// Polls once per frame until the ping finishes.
		while (!googPing.isDone)
			yield return null;
		Debug.Log (googPing.time);
	}
	
	public virtual void Main ()
	{
	}
}
