/*
 * Sets its label's text from the localization table by ID whenever it is enabled and a manager
 * exists, and again each time the manager refreshes labels.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UILabelLocalizer : MonoBehaviour {
	[SerializeField] private string localizationtextID = null;
	private UILabel label;
	
	void Awake() {
		label = GetComponent<UILabel>();
	}
	
	void OnEnable() {
		if(LocalizationManager.Instance != null) {
			Localize ();
		}
	}
	
	public void Localize() {
		label.text = LocalizationManager.Instance.GetText(localizationtextID);
	}
}
