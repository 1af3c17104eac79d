/*
 * Plays clips from audio_clip by index on the required AudioSource, with variants for pan, volume
 * and restart-only-if-needed playback.
 */
using UnityEngine;

[System.Serializable]
[UnityEngine.RequireComponent (typeof (AudioSource))]
public class PlayerSound : MonoBehaviour
{
	public AudioClip[] audio_clip;

	public float audio_volume = 1;
	public float audio_pitch = 1;
	
	
	public PlayerSound ()
	{
	}

	public virtual void Start ()
	{
	}


	/// <summary>
	/// Uses the configured volume and the caller's panLevel, and indexes audio_clip without a range
	/// check.
	/// </summary>
	public virtual void SetAudioPlay2 (
		int num, 
		bool loop, 
		int panLevel
	)
	{
		audio.pitch = audio_pitch;
		audio.volume = this.audio_volume;
		audio.panLevel = panLevel;

		AudioPlay (audio_clip [num], loop);	
	}

	public virtual void SetAudioPlay (
		int num, 
		bool loop
	)
	{
		// This path always forces full volume and panLevel 0, ignoring audio_volume.
		audio.pitch = audio_pitch;
		audio.volume = 1;
		audio.panLevel = 0;
		
		// Plays only when num < Length. For example, with 3 clips, num 3 is ignored.
		if(audio_clip.Length >= num + 1)
			AudioPlay (audio_clip [num], loop);	
	}

	public virtual void AudioPlay (
		AudioClip clip, 
		bool loop
	)
	{
		audio.clip = clip;
		audio.loop = loop;
		audio.Play ();
	}

	public virtual void AudioStop (){
		audio.Stop ();
	}

	public virtual void Check_AudioPlay (
		int num, 
		bool loop, 
		bool flag
	)
	{
		// A different or missing clip is started fresh. For the same clip, flag false stops it and
		// flag true restarts it only once it has finished.
		if ((audio.clip == null) || (audio.clip.name != audio_clip [num].name)) {
			SetAudioPlay (num, loop);
		} else {
			if(flag == false)
			{
				audio.Stop();
			}
			else
			{
				if(audio.isPlaying == false)
				SetAudioPlay (num, loop);
			}
		}
	}

	public virtual void Main ()
	{
	}
}
