using System;
using UnityEngine;

[Serializable]
public class AiBehaviorsCheckForPlayers : MonoBehaviour
{
	public virtual System.Collections.IEnumerator Start()
	{
		// Unity runs this Start as a coroutine, delaying the check by one second.
		yield return new WaitForSeconds(1f);
		_CheckForPlayers();
	}

	/// <summary>
	/// Empty, so the delayed call does nothing unless a subclass overrides it.
	/// </summary>
	public virtual void _CheckForPlayers()
	{
	}

	public virtual void Main()
	{
	}
}
