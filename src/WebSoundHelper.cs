/*
 * Plays a random clip from the web sound array on the required AudioSource, stopping any current
 * one; an empty array plays nothing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class WebSoundHelper : MonoBehaviour
{
	[SerializeField]
	AudioClip[] webSounds;

	#region UI Events
	public void PlayWebSound()
	{
		if(webSounds.Length == 0)
			return ;

		if(audio.isPlaying)
		{
			audio.Stop();
		}

		audio.clip = webSounds[Random.Range(0, webSounds.Length)];
		audio.Play();
	}
	#endregion
}
