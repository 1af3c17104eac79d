using UnityEngine;
using System.Collections;

[System.Serializable]
public class PingTest : MonoBehaviour
{
	public PingTest ()
	{
	}
	
	public virtual void Start ()
	{
		StartCoroutine_Auto (PingGoogle ());
	}

	public virtual IEnumerator PingGoogle ()
	{
		Ping googPing = new Ping ("203.0.113.10");
		while (!googPing.isDone)
			yield return null;
		Debug.Log (googPing.time);
	}
	
	public virtual void Main ()
	{
	}
}
