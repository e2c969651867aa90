/*
 * Repeats a warning clip while active: each time the clip finishes, Update waits the fast or slow
 * gap, then plays it again. Stopping only ends the repeat and lets the current play finish, and a
 * delay change takes effect from the next gap.
 */
using UnityEngine;

public class WarningSoundRepeater : MonoBehaviour
{
	[SerializeField]
	float fastWarningSoundDelay;
	[SerializeField]
	float slowWarningSoundDelay = .25f;
	[SerializeField]
	AudioClip warningClip;

	bool isPlaying;
	bool isFast;

	float duration;

	#region UI Events

	public void PlayWarningSound()
	{
		audio.clip = warningClip;
		audio.Play();
		isPlaying = true;

		duration = isFast ? fastWarningSoundDelay : slowWarningSoundDelay;
	}
	
	public void StopWarningSound()
	{
		isPlaying = false;
	}

	public void SetSlowDelay()
	{
		isFast = false;
	}

	public void SetFastDelay()
	{
		isFast = true;
	}
	#endregion

	void Update()
	{
		if(isPlaying && !audio.isPlaying)
		{
			duration -= Time.deltaTime;

			if(duration < 0)
			{
				audio.Play();
				duration = isFast ? fastWarningSoundDelay : slowWarningSoundDelay;
			}
		}
	}
}
