/*
 * Switches the background music between the in-game and result tracks. If a clip is playing, its
 * volume falls linearly to zero over the fade time before the new clip starts at full volume; if
 * not, the new clip starts at once.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class InGameBGMSoundHelper : MonoBehaviour
{

	[SerializeField]
	AudioClip inGameBGM;
	[SerializeField]
	AudioClip resultBGM;

	#region UI Events
	public void PlayInGameBGM()
	{
		// A fade still running would otherwise switch to its own track when it ends.
		StopAllCoroutines();
		StartCoroutine(FadeToPlay(inGameBGM, .5f));
	}
	
	public void PlayResultBGM()
	{
		StopAllCoroutines();
		StartCoroutine(FadeToPlay(resultBGM, 2f));
	}

	IEnumerator FadeToPlay(AudioClip toPlay, float totalDuration)
	{
		float duration = totalDuration;

		if(audio.isPlaying)
		{

			do {
				yield return null;

				duration -= Time.deltaTime;

				if(duration < 0)
					duration = 0;

				// With a 2 s fade, after 0.5 s the remaining 1.5 s gives volume 1.5 / 2 = 0.75.
				audio.volume = duration / totalDuration;
			} while (duration > 0);
			audio.Stop();
		}


		audio.clip = toPlay;
		audio.volume = 1f;
		audio.Play();
	}
	#endregion
}
