/*
 * Game-over popup that shows the run time, either the international or the domestic button set,
 * and one of two end-reason messages. Showing activates it, shows the socials and plays Show;
 * hiding hides the socials, plays Hide and deactivates once that clip's length has passed.
 */
using UnityEngine;
using System.Collections;

public class GameOverPopupUIHelper : MonoBehaviour
{
    [SerializeField]
    UILabel timerLabel;

    [SerializeField]
    GameObject internationalButtons;
    [SerializeField]
    GameObject domesticButtons;

    [SerializeField]
    GameObject noFluidMessage;
    [SerializeField]
    GameObject hitObstacleMessage;

	void Awake()
    {
		gameObject.SetActive(false);
	}

    public void ShowPopup(float time, bool isInternational)
    {
		// Cancels a pending deactivate from an earlier HidePopup, so a quickly reopened popup is
		// not switched off.
		StopAllCoroutines();
		gameObject.SetActive(true);

		ExternalCallManager.Instance.ShowSocials();
        internationalButtons.SetActive(isInternational);
        domesticButtons.SetActive(!isInternational);
        SetTime(time);

        animation.Play("Show");
    }

    // private function
    void SetTime(float timeInSeconds)
    {
        // Whole seconds only, shown as minutes:seconds with hours folded into minutes; 3725.9 s
        // floors to 3725, which is 1 h 2 min 5 s and shows 62:05.
        System.TimeSpan time = new System.TimeSpan(0, 0, Mathf.FloorToInt(timeInSeconds));

        timerLabel.text = (time.Hours * 60 + time.Minutes).ToString("00") + ":" + time.Seconds.ToString("00");
    }

    public void ShowNoFluidMessage()
    {
        noFluidMessage.SetActive(true);
        hitObstacleMessage.SetActive(false);
    }

    public void ShowHitObstacleMessage()
    {
        noFluidMessage.SetActive(false);
        hitObstacleMessage.SetActive(true);
    }

	public void HidePopup()
	{
		// An inactive popup is already hidden, so there is nothing to animate.
		if(!gameObject.activeInHierarchy)
			return;

		ExternalCallManager.Instance.HideSocials();

        animation.Play("Hide");
		StartCoroutine(DelayDeactivate(animation["Hide"].length));
	}

	IEnumerator DelayDeactivate(float time)
	{
		yield return new WaitForSeconds(time);
		gameObject.SetActive(false);
	}
}
