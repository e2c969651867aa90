/*
 * Panel with two radial bars, health and web, each fed a fraction clamped to 0..1, so 1.3 shows a
 * full bar. Show activates it and plays Show; Hide plays Hide and deactivates after that clip's
 * length.
 */
using UnityEngine;
using System.Collections;

public class HealthWebUIHelper : MonoBehaviour
{
    [SerializeField]
    UISprite healthRadialBar;

    [SerializeField]
    UISprite webRadialBar;

	void Awake()
    {
		gameObject.SetActive(false);
	}	

    public void SetHealth(float healthPercent)
    {
        healthRadialBar.fillAmount = Mathf.Clamp(healthPercent, 0f, 1f);
    }

    public void SetWeb(float webPercent)
    {
        webRadialBar.fillAmount = Mathf.Clamp(webPercent, 0f, 1f);
    }

	public void Show()
    {
		// A hide still waiting to deactivate would otherwise hide the panel again.
		StopAllCoroutines();
		gameObject.SetActive(true);
		
		animation.Play("Show");
	}

	public void Hide()
	{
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
