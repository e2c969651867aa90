/*
 * Loading popup toggled by activating its GameObject, starting hidden, with a fill bar clamped to
 * 0..1.
 */
using UnityEngine;

public class LoadingPopupUIHelper : MonoBehaviour
{
	[SerializeField]
	UISprite uiSprite;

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

	public void SetFillBar(float percent)
	{
		uiSprite.fillAmount = Mathf.Clamp (percent, 0, 1);
	}
}
