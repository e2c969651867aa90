/*
 * Plays the fluid pickup clip on the required AudioSource, restarting it if already playing;
 * nothing plays when no clip is assigned.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class WebFluidSoundHelper : MonoBehaviour
{
	[SerializeField]
	AudioClip webFluidPickupSound;

	#region UI Events
	public void PlayFluidPickup()
	{
		if(webFluidPickupSound == null)
			return;

		if(audio.isPlaying)
		{
			audio.Stop();
		}

		audio.clip = webFluidPickupSound;
		audio.Play();
	}
	#endregion
}
