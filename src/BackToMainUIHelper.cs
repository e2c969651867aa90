/*
 * Popup shown and hidden by toggling its own GameObject; Awake starts it hidden.
 */
using UnityEngine;

public class BackToMainUIHelper : MonoBehaviour
{
	void Awake()
	{
		HidePopup();
    }

    public void ShowPopup()
    {
		gameObject.SetActive(true);
	}

	public void HidePopup()
	{
		gameObject.SetActive(false);
	}
}
