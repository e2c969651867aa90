/*
 * Start-screen manager whose start button loads a target scene while a loading popup shows
 * progress. Awake first spawns the static-scripts prefab if no ExternalCallManager instance exists
 * yet. Update then runs a fixed countdown if the scene could already load at the click, or follows
 * streaming progress until it can load, and loads it once.
 */
using UnityEngine;

public class StartScreenButtonManager : ButtonLayerManager
{
	[SerializeField]
	string sceneToLoad;
	[SerializeField]
	GameObject startButton;
	[SerializeField]
	LoadingPopupUIHelper loadingPopupUI;
	[SerializeField]
	GameObject staticScripts;

	bool isLoading;

	// loading logic
	bool hasLoaded;
	float loadingDuration;
	bool useFakeLoading;
	float fakeLoadingDuration = 2;
	float initialLoadingValue = -1;

	void Awake()
	{
		// always check for static scripts
		if(ExternalCallManager.Instance == null)
		{
			GameObject instantiatedObject = GameObject.Instantiate(staticScripts, Vector3.zero, Quaternion.identity) as GameObject;
			instantiatedObject.name = staticScripts.name;
		}

		AddButtonFunction("StartButton", LoadScene);
        TrackingSystem.Instance.MainPageTrack();

        isLoading = false;
	}
	
	void Update()
	{
		if(isLoading && !hasLoaded)
		{
			if(useFakeLoading)
			{
				loadingDuration -= Time.deltaTime;
			}
			else
			{
				loadingDuration = 1f - Application.GetStreamProgressForLevel(sceneToLoad);
			}

			// The countdown path ends when the timer drops below zero; the streaming path ends as
			// soon as the scene can load.
			if(loadingDuration < 0 || (Application.CanStreamedLevelBeLoaded(sceneToLoad) && !useFakeLoading))
			{
				hasLoaded = true;
				Application.LoadLevel(sceneToLoad);
			}

			if(useFakeLoading)
				loadingPopupUI.SetFillBar(Mathf.Clamp(1f - loadingDuration / fakeLoadingDuration, 0, 1));
			else
				loadingPopupUI.SetFillBar((1f - loadingDuration - initialLoadingValue) / (1f - initialLoadingValue));
		}
	}

	void LoadScene()
	{
		if(isLoading)
			return;

		isLoading = true;
		startButton.SetActive(false);
		loadingPopupUI.ShowPopup();

		initialLoadingValue = Application.GetStreamProgressForLevel(sceneToLoad);
		useFakeLoading = Application.CanStreamedLevelBeLoaded(sceneToLoad);
		loadingDuration = fakeLoadingDuration;
	}
}
