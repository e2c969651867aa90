using UnityEngine;
using System.Collections;

/// <summary>
/// Mouse-driven touch source. While the left button is held, it samples the position at a fixed
/// interval and reports Lifted, Pressed or Moved.
/// </summary>
public class TouchInput : MonoBehaviour {
	private static TouchInput _instance = null;
	public static TouchInput Instance { get { return _instance; } }
	
	[SerializeField] private int inputPerSecond = 30;
	private float secondsPerInput;
	
	public enum TouchState {
		Lifted,
		Pressed,
		Moved
	};
	
	public Vector3 Position { get; private set; }
	public Vector3 DeltaPosition { get; private set; }
	public Vector3 Direction { get; private set; }
	public float Magnitude { get; private set; }
	
	public System.Action<TouchState> OnChangeState;
	
	private bool hasStarted;
	
	public TouchState State { get; private set; }
	
	void Awake() {
		_instance = this;
		
		// Seconds per sample: 30 samples a second give about 0.033 s. It is computed once in Awake.
		secondsPerInput = 1.0f / inputPerSecond;
		
		Position = Vector3.zero;
		DeltaPosition = Vector3.zero;
		Direction = Vector3.zero;
		Magnitude = 0.0f;
		
		hasStarted = false;
		
		State = TouchState.Lifted;
	}
	
	void Update() {
		// Presses count only after StartInput, and each press starts its own sampling coroutine; a
		// press before the last one's sampling noticed the release ends that one with Lifted first.
		if(hasStarted && Input.GetMouseButtonDown(0)) {
			if(State != TouchState.Lifted) {
				StopAllCoroutines();
				ChangeTouchState(TouchState.Lifted);
			}
			Position = Input.mousePosition;
			StartCoroutine(TouchMovementUpdateCoroutine());
		}
	}
	
	void OnDestroy() {
		_instance = null;
		OnChangeState = null;
	}
	
	IEnumerator TouchMovementUpdateCoroutine() {
		// Pressed is reported at once, so a click released before the first sample still
		// registers.
		ChangeTouchState(TouchState.Pressed);
		
		// Either EndInput or releasing the button ends the loop, and both always finish with
		// Lifted.
		while(hasStarted && Input.GetMouseButton(0)) {
			yield return new WaitForSeconds(secondsPerInput);
			DeltaPosition = Input.mousePosition - Position;
			Position = Input.mousePosition;
			Direction = DeltaPosition.normalized;
			Magnitude = DeltaPosition.magnitude;
			
			// Up to 1.5 pixels per sample counts as holding still.
			if(Magnitude <= 1.5f) {
				ChangeTouchState(TouchState.Pressed);
			} else {
				ChangeTouchState(TouchState.Moved);
			}
		}
		ChangeTouchState(TouchState.Lifted);
	}
	
	void ChangeTouchState(TouchState touchState) {
		State = touchState;
		
		if(OnChangeState != null) {
			OnChangeState(touchState);
		}
	}
	
	public void StartInput() {
		hasStarted = true;
	}
	
	public void EndInput() {
		hasStarted = false;
	}
}
