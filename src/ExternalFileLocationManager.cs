/*
 * Keeps a map from location type to path that the host page supplies. Awake starts it empty,
 * publishes the instance, keeps it across scenes and asks the page for the locations;
 * SetDirectories replaces the whole map from a JSON object of string pairs. GetFileLocation
 * returns null for unknown types, and OnGUI lists every pair on screen as key:value.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class ExternalFileLocationManager : MonoBehaviour {
	private static ExternalFileLocationManager _instance;
	public static ExternalFileLocationManager Instance { get { return _instance; } }
	
	private Dictionary<string, string> externalFileLocation;
	
	void Awake() {
		_instance = this;
		DontDestroyOnLoad(gameObject);
		externalFileLocation = new Dictionary<string, string>();
		Application.ExternalCall("GetFileLocations");
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	private void SetDirectories(string jsonString) {
		JsonReader jsonReader = new JsonReader(jsonString);
		externalFileLocation = jsonReader.Deserialize<Dictionary<string, string>>();
	}
	
	void OnGUI() {
		GUILayout.BeginVertical();
		foreach(KeyValuePair<string, string> pair in externalFileLocation) {
			GUILayout.Label(pair.Key + ":" + pair.Value);
		}
		GUILayout.EndVertical();
	}
	
	public string GetFileLocation(string locationType) {
		if(!externalFileLocation.ContainsKey(locationType)) {
			return null;
		}
		return externalFileLocation[locationType];
	}
}
