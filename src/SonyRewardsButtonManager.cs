/*
 * Button manager for the rewards popup that survives scene loads and is reachable through a static
 * instance. Its buttons close the popup or open it with tracking, pausing the game when a
 * GameplayManager exists. Joining, logging in and sharing are handed to page JavaScript functions
 * by name through Application.ExternalCall.
 */
using UnityEngine;

public class SonyRewardsButtonManager : ButtonLayerManager
{
	static SonyRewardsButtonManager _instance;

    [SerializeField]
    SonyRewardsPopupUIHelper sonyRewardsPopupUI;

    public static SonyRewardsButtonManager Instance
    {
		get {
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		// Kept across scene loads, so the instance stays reachable after the level changes.
		DontDestroyOnLoad(gameObject);
		
		AddButtonFunction("CloseSonyRewardsPopup", CloseSonyRewardsPopup);
        AddButtonFunction("ShowSonyRewards", ShowSonyRewards);
        AddButtonFunction("JoinNowSonyRewards", JoinNowSonyRewards);
        AddButtonFunction("LogInSonyRewards", LogInSonyRewards);
        AddButtonFunction("ShareFacebook", ShareFacebook);
        AddButtonFunction("ShareTwitter", ShareTwitter);
	}
	
	void OnDestroy()
	{
		_instance = null;
	}
	
	void CloseSonyRewardsPopup()
	{
        sonyRewardsPopupUI.HidePopup();
    }

    public void ShowSonyRewards()
    {
        TrackingSystem.Instance.SonyRewardsOverlayTrack();

        sonyRewardsPopupUI.ShowPopup();
        // With no GameplayManager instance the popup just opens, with no pause.
        if (GameplayManager.Instance != null)
        {
            GameplayManager.Instance.PauseGame(false);
        }
    }

    void JoinNowSonyRewards()
    {
        Application.ExternalCall("joinSonyRewards");
    }

    void LogInSonyRewards()
    {
        Application.ExternalCall("loginSonyRewards");
    }

    void ShareFacebook()
    {
        Application.ExternalCall("shareFacebook");
    }

    void ShareTwitter()
    {
        Application.ExternalCall("shareTwitter");
    }

    void OpenNewWindow(string httpAddress)
    {
        Application.ExternalCall("window.open", httpAddress);
    }
}
