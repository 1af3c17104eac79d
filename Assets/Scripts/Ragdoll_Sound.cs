/*
 * Plays one randomly chosen clip when the object starts.
 */
using UnityEngine;

[System.Serializable]
[UnityEngine.RequireComponent (typeof (AudioSource))]
public class Ragdoll_Sound : MonoBehaviour
{
	public AudioClip[] audio_clip;

	public Ragdoll_Sound ()
	{
	}

	public virtual void Start ()
	{
		// The integer Random.Range excludes its maximum, so num lies between 0 and Length - 1.
		int num = Random.Range (0, audio_clip.Length);
		if (num >= audio_clip.Length)
			num = audio_clip.Length - 1;
		audio.clip = audio_clip [num];
		audio.Play ();
	}


	public virtual void Main ()
	{
	}
}
