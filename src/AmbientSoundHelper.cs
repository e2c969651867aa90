/*
 * Keeps one reachable instance whose own GameObject is the ambient sound, so starting or stopping
 * ambience just toggles it; Awake leaves it stopped.
 */
using UnityEngine;

public class AmbientSoundHelper : MonoBehaviour
{
	static AmbientSoundHelper _instance;

	public static AmbientSoundHelper Instance {
		get {
			return _instance;
		}
	}

	void Awake ()
	{
		StopAmbient();
		_instance = this;
	}

	void OnDestroy ()
	{
		_instance = null;
	}
	
	public void StartAmbient()
	{
		gameObject.SetActive(true);
	}

	public void StopAmbient()
	{
		gameObject.SetActive(false);
	}
}
