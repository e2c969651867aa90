/*
 * Plays voice clips on the required AudioSource, and each clip that plays cuts off whatever was
 * playing before. Unassigned clips are skipped, and a grunt is picked at random from its array.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SpiderManSounds : MonoBehaviour {

	[SerializeField]
	AudioClip woohoo;
	[SerializeField]
	AudioClip introMessage;
	[SerializeField]
	AudioClip[] grunts;

	#region UI Events
	public void PlayWooHoo()
	{
		if(woohoo != null)
		{
			PlaySpiderManSound(woohoo);
		}
	}

	public void PlayIntroMessage()
	{
		if(introMessage != null)
		{
			PlaySpiderManSound(introMessage);
		}
	}

	public void PlayGrunts()
	{
		if(grunts != null && grunts.Length > 0)
		{
			PlaySpiderManSound(grunts[Random.Range(0, grunts.Length)]);
		}
	}
	#endregion

	void PlaySpiderManSound(AudioClip audioClip)
	{
		if(audio.isPlaying)
		{
			audio.Stop();
		}

		audio.clip = audioClip;
		audio.Play();
	}
}
