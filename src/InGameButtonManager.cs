/*
 * Binds in-game button names to gameplay and tracking actions. Playing again or restarting starts
 * a new game and a new tracked session; continuing resumes; going back to main hides header
 * controls, ends the session and loads the start scene.
 */
using UnityEngine;

public class InGameButtonManager : ButtonLayerManager
{
	[SerializeField]
	GameOverPopupUIHelper gameOverPopupUI;

	/// <summary>
	/// These names must match the clicked button GameObjects' names, because dispatch looks actions
	/// up by object name.
	/// </summary>
	void Awake()
	{
		AddButtonFunction("PlayAgain", PlayAgain);
		AddButtonFunction("Continue", Continue);
		AddButtonFunction("Restart", Restart);
        AddButtonFunction("ShowSonyRewards", ShowSonyRewards);
		
		// Declining to continue runs the same action as Continue.
		AddButtonFunction("NoToContinue", Continue);
		AddButtonFunction("ShareOnFacebookOrTwitter", ShareOnFacebookOrTwitter);
		AddButtonFunction("YesToMain", BackToMain);
	}

	void Start()
	{
		TrackingSystem.Instance.SessionStartTrack();
        TrackingSystem.Instance.StartButtonTrack();
	}

	void PlayAgain()
	{
		GameplayManager.Instance.StartGame();
		// The game-over popup is hidden here, after the new game has been started.
		gameOverPopupUI.HidePopup();
        
        TrackingSystem.Instance.ReplayButtonTrack();
		TrackingSystem.Instance.SessionStartTrack();
	}

	void Continue()
	{
		GameplayManager.Instance.ResumeGame();
	}
	
	void Restart()
	{
		TrackingSystem.Instance.SessionEndTrack();
        TrackingSystem.Instance.ReplayButtonTrack();
		TrackingSystem.Instance.SessionStartTrack();

		GameplayManager.Instance.ResumeGame();
		GameplayManager.Instance.StartGame();
    }
	
	void BackToMain()
	{
		ExternalCallManager.Instance.HidePauseButton();
		ExternalCallManager.Instance.HideHeader();

		TrackingSystem.Instance.SessionEndTrack();

		Application.LoadLevel("StartScene");
	}

	void ShareOnFacebookOrTwitter()
	{
		ExternalCallManager.Instance.ShowChallenge();
	}

    public void ShowSonyRewards()
    {
        ExternalCallManager.Instance.ShowSonyRewards();
    }
}
