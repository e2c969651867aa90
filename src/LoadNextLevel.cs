/*
 * Polls every frame until the named streamed level can be loaded, then loads it once; the flag
 * stops later frames from loading it again.
 */
using UnityEngine;

public class LoadNextLevel : MonoBehaviour {
	[SerializeField] private string levelName = null;
	private bool hasLoadedLevel;
	// Use this for initialization
	void Start () {
		hasLoadedLevel = false;
	}
	
	void Update() {
		if(!hasLoadedLevel && Application.CanStreamedLevelBeLoaded(levelName)) {
			hasLoadedLevel = true;
			Application.LoadLevel(levelName);
		}
	}
}
