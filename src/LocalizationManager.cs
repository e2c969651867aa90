/*
 * Holds localized strings as a key-to-text map parsed from JSON. Start loads the bundled text
 * asset first, so labels have text before the page answers the request for localization data, and
 * every PopulateDictionary call replaces the whole map and refreshes all active label localizers.
 * GetText falls back to the key itself when no map exists or the key is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class LocalizationManager : MonoBehaviour {
	private static LocalizationManager _instance;
	public static LocalizationManager Instance { get { return _instance; } }
	
	[SerializeField] private TextAsset testText;
	private Dictionary<string, string> localizationStrings = new Dictionary<string, string>();
	
	[SerializeField] private GameObject hideAssetBeforeLoading;
	
	// Use this for initialization
	void Start() {
		// Set in Start rather than Awake, so a label enabled earlier finds no instance and waits
		// for the refresh below.
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		PopulateDictionary(testText.text);
		
		Application.ExternalCall("getLocalizationData");
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	public void PopulateDictionary(string dataStream) {
		JsonReader jsonReader = new JsonReader(dataStream);
		localizationStrings = null;
		localizationStrings = jsonReader.Deserialize<Dictionary<string, string>>();
		UILabelLocalizer[] localizedLabels = GameObject.FindObjectsOfType<UILabelLocalizer>();
		for(int i = 0; i < localizedLabels.Length; i++) {
			localizedLabels[i].Localize();
		}
	}
	
	public string GetText(string textKey) {
		if(localizationStrings == null || !localizationStrings.ContainsKey(textKey)) {
			return textKey;
		}
		return localizationStrings[textKey];
	}
}
