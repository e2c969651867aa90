/*
 * Turns the press, move and lift states of the required TouchInput into tap and swipe gestures.
 * Each state change from TouchInput goes into a state machine keyed by those states, whose
 * handlers set Gesture and SwipeDirection and notify OnChangeGesture listeners: entering pressed
 * reports a tap, entering lifted reports none, and while moved each frame's update checks the
 * latest movement sample against a threshold to report a swipe. Awake wires the handlers and
 * subscription, Start enters the lifted state, and StartInput and EndInput pass through to
 * TouchInput to turn input on and off.
 */
using UnityEngine;

[RequireComponent(typeof(TouchInput))]
public class TouchGesture : MonoBehaviour {
	private static TouchGesture _instance = null;
	public static TouchGesture Instance { get { return _instance; } }
	
	private TouchInput touchInput;
	
	private SimpleStateMachine<TouchInput.TouchState> stateMachine;
	
	/// <summary>
	/// Copied into the moved handler in Awake, so runtime changes have no effect. TouchInput
	/// already reports Moved above 1.5 per sample, so samples between 1.5 and 4 stay Moved without
	/// a swipe.
	/// </summary>
	[SerializeField] private float movementThreshold = 4.0f;
	
	/// <summary>
	/// Fires on every gesture set, repeats included: while moved above the threshold it fires each
	/// frame, because Magnitude holds the last sample until the next one.
	/// </summary>
	public System.Action<TouchGesture> OnChangeGesture;
	
	public enum TouchGestures {
		None,
		Tap,
		Swipe
	}
	
	public enum SwipeDirections {
		None,
		Left,
		Right,
		Up,
		Down
	}
	
	public TouchGestures Gesture { get; private set; }
	public SwipeDirections SwipeDirection { get; private set; }
	
	void Awake() {
		_instance = this;
		
		Gesture = TouchGestures.None;
		SwipeDirection = SwipeDirections.None;
		
		touchInput = GetComponent<TouchInput>();
		touchInput.OnChangeState += OnChangeTouchState;
		
		stateMachine = new SimpleStateMachine<TouchInput.TouchState>();
		stateMachine.AddStateFunction(TouchInput.TouchState.Lifted, new TouchGestureLifted(this));
		stateMachine.AddStateFunction(TouchInput.TouchState.Moved, new TouchGestureMoved(this, touchInput, movementThreshold));
		stateMachine.AddStateFunction(TouchInput.TouchState.Pressed, new TouchGesturePressed(this));
	}
	
	void Start() {
		// Lifted is the enum's default, so the lifted handler runs End then Start here, and
		// listeners get one None notification at startup.
		stateMachine.Start(TouchInput.TouchState.Lifted);
	}
	
	void Update() {
		stateMachine.UpdateStateMachine();
	}
	
	void OnDestroy() {
		_instance = null;
		if(touchInput != null) {
			touchInput.OnChangeState -= OnChangeTouchState;
		}
	}
	
	void OnChangeTouchState(TouchInput.TouchState touchState) {
		// Repeated states are dropped, so a steady press reports Tap once; a swipe that slows to
		// 1.5 or less per sample re-enters Pressed and reports Tap again.
		stateMachine.ChangeState(touchState);
	}
	
	void SetSwipeDirection(SwipeDirections direction) {
		SwipeDirection = direction;
	}
	
	void SetTouchGesture(TouchGestures gesture) {
		Gesture = gesture;
		if(OnChangeGesture != null) {
			OnChangeGesture(this);
		}
	}
	
	public void StartInput() {
		touchInput.StartInput();
	}
	
	public void EndInput() {
		touchInput.EndInput();
	}
	
	//State Functions
	private class TouchGesturePressed : ISimpleStateFunctions<TouchInput.TouchState> {
		private TouchGesture touchGesture;
		
		public TouchGesturePressed(TouchGesture touchGesture) {
			this.touchGesture = touchGesture;
		}
		
		//called from SimpleStateFunction
		public void Start(TouchInput.TouchState oldState, TouchInput.TouchState newState) {
			// Direction is cleared before the gesture is set, so listeners notified by
			// SetTouchGesture read a matching pair.
			touchGesture.SetSwipeDirection(SwipeDirections.None);
			touchGesture.SetTouchGesture(TouchGestures.Tap);
		}
		
		//called from SimpleStateFunction
		public void Update(TouchInput.TouchState state) {
			
		}
		
		//called from SimpleStateFunction
		public void End(TouchInput.TouchState oldState, TouchInput.TouchState newState) {
			
		}
	}
	
	private class TouchGestureLifted : ISimpleStateFunctions<TouchInput.TouchState> {
		private TouchGesture touchGesture;
		
		public TouchGestureLifted(TouchGesture touchGesture) {
			this.touchGesture = touchGesture;
		}
		
		//called from SimpleStateFunction
		public void Start(TouchInput.TouchState oldState, TouchInput.TouchState newState) {
			touchGesture.SetSwipeDirection(SwipeDirections.None);
			touchGesture.SetTouchGesture(TouchGestures.None);
		}
		
		//called from SimpleStateFunction
		public void Update(TouchInput.TouchState state) {
			
		}
		
		//called from SimpleStateFunction
		public void End(TouchInput.TouchState oldState, TouchInput.TouchState newState) {
			
		}
	}
	
	private class TouchGestureMoved : ISimpleStateFunctions<TouchInput.TouchState> {
		private TouchGesture touchGesture;
		private TouchInput touchInput;
		private float movementThreshold;
		
		public TouchGestureMoved(TouchGesture touchGesture, TouchInput touchInput, float movementThreshold) {
			this.touchGesture = touchGesture;
			this.touchInput = touchInput;
			this.movementThreshold = movementThreshold;
		}
		
		//called from SimpleStateFunction
		public void Start(TouchInput.TouchState oldState, TouchInput.TouchState newState) {
			
		}
		
		//called from SimpleStateFunction
		public void Update(TouchInput.TouchState state) {
			// Example: Direction (0.6, -0.8) with Magnitude 10 passes the threshold of 4; the
			// vertical part is larger and negative, so the swipe is Down. Mouse y grows toward the
			// top of the screen, and equal parts fall to the vertical branch.
			if(touchInput.Magnitude > movementThreshold) {
				if(Mathf.Abs(touchInput.Direction.x) > Mathf.Abs(touchInput.Direction.y)) {
					if(touchInput.Direction.x > 0) {
						touchGesture.SetSwipeDirection(SwipeDirections.Right);
					} 
					else {
						touchGesture.SetSwipeDirection(SwipeDirections.Left);
					}
				} 
				else {
					if(touchInput.Direction.y > 0) {
						touchGesture.SetSwipeDirection(SwipeDirections.Up);
					} 
					else {
						touchGesture.SetSwipeDirection(SwipeDirections.Down);
					}
				}
				// Set after the direction for the same reason as on press, and re-sent on every
				// update that passes the threshold.
				touchGesture.SetTouchGesture(TouchGestures.Swipe);
			}
		}
		
		//called from SimpleStateFunction
		public void End(TouchInput.TouchState oldState, TouchInput.TouchState newState) {
			
		}
	}
}
