/*
 * Pause popup shown and hidden by toggling its GameObject; Awake starts it hidden.
 */
using UnityEngine;

public class PausedPopupUIHelper : MonoBehaviour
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
