/*
 * Overlay text shown and hidden by toggling its GameObject; Awake starts it hidden.
 */
using UnityEngine;

public class OverlayTextUIHelper : MonoBehaviour
{
	void Awake()
	{
		HideText();
    }

    public void ShowText()
    {
		gameObject.SetActive(true);
	}

	public void HideText()
	{
		gameObject.SetActive(false);
	}
}
