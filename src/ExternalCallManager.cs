/*
 * Bridges the game and its hosting web page. Parameterless public methods forward fixed function
 * names to the page through Application.ExternalCall, or run script there, while the methods
 * taking one string handle incoming requests: setting the region, pausing, reporting play time,
 * localizing, muting and freezing time. Awake publishes the single instance, keeps it across scene
 * loads and asks the page for the region. ForcePause and ForceUnpause share a list of the audio
 * sources that were playing when time was frozen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExternalCallManager : MonoBehaviour {
	private static ExternalCallManager _instance = null;
	public static ExternalCallManager Instance { get { return _instance; } }
	private List<AudioSource> playingAudioSource = new List<AudioSource>();
	
	public bool IsInternational { get; private set; }
	
	void Awake() {
		IsInternational = false;
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		// The reply is not awaited; IsInternational reads false until SetRegion runs.
		Application.ExternalCall("queryIsInternational");
	}
	
	void Start() {
		ShowHeader ();
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	public void ShowPauseButton() {
		Application.ExternalCall("showPauseButton");
	}
	
	public void HidePauseButton() {
		Application.ExternalCall("hidePauseButton");
	}
	
	public void DisablePauseButton() {
		Application.ExternalCall("disablePauseButton");
	}
	
	public void EnablePauseButton() {
		Application.ExternalCall("enablePauseButton");
	}
	
	public void ShowHeader() {
		Application.ExternalCall("showTopLogo");
	}
	
	public void HideHeader() {
		Application.ExternalCall("hideTopLogo");
	}
	
	public void ShowHandMouseCursor() {
		Application.ExternalEval ("document.getElementById(\"unityPlayer\").style.cursor = \"pointer\"");
	}
	
	public void ShowDefaultMouseCursor() {
		Application.ExternalEval ("document.getElementById(\"unityPlayer\").style.cursor = \"default\"");
	}
	
	public void ShowSonyRewards() {
		Application.ExternalCall("showSonyRewards");
	}
	
	public void ShowSocials() {
		Application.ExternalCall("showSocials");
	}
	
	public void HideSocials() {
		Application.ExternalCall("hideSocials");
	}
	
	public void ShowChallenge() {
		Application.ExternalCall("showChallengeWindow");
	}
	
	public void SetRegion(string args) {
		// Exact, case-sensitive match; any other value, null included, sets false.
		IsInternational = args == "international";
	}
	
	/// <summary>
	/// Both this and BackToMain ignore args and differ only in the flag handed to
	/// GameplayManager.PauseGame.
	/// </summary>
	public void PauseGame(string args) {
		if(GameplayManager.Instance != null) {
			GameplayManager.Instance.PauseGame(false);
		}
	}
	
	public void BackToMain(string args) {
		if(GameplayManager.Instance != null) {
			GameplayManager.Instance.PauseGame(true);
		}
	}
	
	public void ShowSonyRewards(string args) {
		if(SonyRewardsButtonManager.Instance != null) {
			SonyRewardsButtonManager.Instance.ShowSonyRewards();
		}
	}
	
	public void GetTimeData(string args) {
		if(GameplayManager.Instance != null) {
			// Whole seconds are split into minutes and seconds; a PlayTime of 3725.8 floors to
			// 3725, which is 1 h 2 min 5 s, so the page receives 62 and 5.
			System.TimeSpan timePlayed = new System.TimeSpan(0, 0, Mathf.FloorToInt(GameplayManager.Instance.PlayTime));
			Application.ExternalCall("setTimeData", timePlayed.Hours * 60 + timePlayed.Minutes, timePlayed.Seconds);
		}
	}
	
	public void SetLocalization(string dataStream) {
		if(LocalizationManager.Instance != null) {
			LocalizationManager.Instance.PopulateDictionary(dataStream);
			UILabelLocalizer[] localizedLabels = GameObject.FindObjectsOfType<UILabelLocalizer>();
			for(int i = 0; i < localizedLabels.Length; i++) {
				localizedLabels[i].Localize();
			}
		}
	}
	
	public void Mute(string args) {
		AudioListener.volume = 0;
	}
	
	public void Unmute(string args) {
		AudioListener.volume = 1;
	}
	
	/// <summary>
	/// The list is cleared first so that only sources playing at this pause are resumed later;
	/// sources already paused or stopped are left alone.
	/// </summary>
	public void ForcePause(string args) {
		Time.timeScale = 0;
		playingAudioSource.Clear();
		AudioSource[] allAudioSource = (AudioSource[])GameObject.FindObjectsOfType(typeof(AudioSource));
		for(int i = 0; i < allAudioSource.Length; i++) {
			if(allAudioSource[i].isPlaying) {
				playingAudioSource.Add(allAudioSource[i]);
				allAudioSource[i].Pause();
			}
		}
	}
	
	public void ForceUnpause(string args) {
		Time.timeScale = 1;
		for(int i = 0; i < playingAudioSource.Count; i++) {
			playingAudioSource[i].Play();
		}
	}
}
