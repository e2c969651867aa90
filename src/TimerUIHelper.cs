/*
 * Timer label showing whole seconds as minutes:seconds with hours folded into minutes, so 125.7 s
 * shows 02:05. Show activates it and plays Show; Hide plays Hide and deactivates after that clip's
 * length.
 */
using UnityEngine;
using System.Collections;

public class TimerUIHelper : MonoBehaviour
{
	[SerializeField]
	UILabel timerLabel;

	void Awake()
    {
		gameObject.SetActive(false);
	}
	
	public void SetTime(float timeInSeconds)
    {
        System.TimeSpan time = new System.TimeSpan(0, 0, Mathf.FloorToInt(timeInSeconds));

		timerLabel.text = (time.Hours * 60 + time.Minutes).ToString("00") + ":" + time.Seconds.ToString("00");
    }

	public void Show()
    {
		// A hide still waiting to deactivate would otherwise hide the timer again.
		StopAllCoroutines();
		gameObject.SetActive(true);

		animation.Play("Show");
	}

	public void Hide()
	{
		// An inactive timer is already hidden, so there is nothing to animate.
		if(!gameObject.activeInHierarchy)
			return;

		animation.Play("Hide");
		StartCoroutine(DelayDeactivate(animation["Hide"].length));
	}

	IEnumerator DelayDeactivate(float time)
	{
		yield return new WaitForSeconds(time);
		gameObject.SetActive(false);
	}
}
