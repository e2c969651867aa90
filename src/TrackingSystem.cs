/*
 * Sends analytics events to the host page by evaluating script there. Button presses and page
 * views each send one fixed call, while a session flag lets the end-of-session event go out only
 * after a start was sent, at most once per start; destroying the object ends any open session.
 */
using UnityEngine;

public class TrackingSystem : MonoBehaviour {
	private static TrackingSystem _instance = null;
	public static TrackingSystem Instance { get { return _instance; } }
	
	private bool hasSessionTracking;
	
	void Awake() {
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy() {
		_instance = null;
		SessionEndTrack();
	}
	
	public void StartButtonTrack() {
		Application.ExternalEval("sCode.trackGame('endlessswing','start')");
	}
	
	public void ReplayButtonTrack() {
		Application.ExternalEval("sCode.trackGame('endlessswing','replay')");
	}
	
	public void SessionStartTrack() {
		Application.ExternalEval("sCode.trackPageView('sessiontimerstart.flash')");
		hasSessionTracking = true;
	}

	public void SessionEndTrack() {
		if(hasSessionTracking) {
			Application.ExternalEval("sCode.trackPageView('sessiontimerend.flash')");
		}
		hasSessionTracking = false;
	}
	
	public void SonyRewardsOverlayTrack() {
		Application.ExternalEval("sCode.trackPageView('sonyrewards.html')");
	}
	
	public void MainPageTrack() {
		Application.ExternalEval("sCode.trackPageView('main.flash')");
	}
}
