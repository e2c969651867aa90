/*
 * Runs a state machine over any key type: each state may have a handler whose Start and End run on
 * entering and leaving, and whose Update runs on each UpdateStateMachine call. Start forces entry
 * into the first state even if it equals the default CurrentState, and afterwards ChangeState
 * ignores requests for the current state. A state without a handler is still entered but gets no
 * updates, and a handler added after its state was entered only takes effect on the next entry.
 */
using System;
using System.Collections.Generic;

public class SimpleStateMachine<T> {
	private Dictionary<T, ISimpleStateFunctions<T>> stateFunctionDictionary;
	
	public T CurrentState { get; private set; }
	
	private Action<T> currentUpdateStateFunction;
	
	private bool hasStarted;
	
	public SimpleStateMachine() {
		CurrentState = default(T);
		
		stateFunctionDictionary = new Dictionary<T, ISimpleStateFunctions<T>>();
		
		currentUpdateStateFunction = null;
		
		hasStarted = false;
	}
	
	public void AddStateFunction(T state, ISimpleStateFunctions<T> stateFunctions) {
		// Duplicate registrations are ignored, so the first handler for a state stays.
		if(stateFunctionDictionary.ContainsKey(state)) {
			return;
		}
		stateFunctionDictionary.Add(state, stateFunctions);
	}
	
	public void Start(T startState) {
		ForceChangeState(startState);
		hasStarted = true;
	}
	
	public void ChangeState(T state) {
		if(hasStarted && state.Equals(CurrentState)) {
			return;
		}
		ForceChangeState(state);
	}
	
	public void UpdateStateMachine() {
		if(hasStarted && (currentUpdateStateFunction != null)) {
			currentUpdateStateFunction(CurrentState);
		}
	}
	
	private void ForceChangeState(T state) {
		// Before Start, CurrentState is default(T), so a handler registered for that value gets
		// End when the first state is entered; for an enum whose first member is the start state,
		// that handler sees End then Start.
		if(stateFunctionDictionary.ContainsKey(CurrentState) && stateFunctionDictionary[CurrentState] != null) {
			stateFunctionDictionary[CurrentState].End(CurrentState, state);
		}
		
		if(stateFunctionDictionary.ContainsKey(state) && stateFunctionDictionary[state] != null) {
			stateFunctionDictionary[state].Start(CurrentState, state);
			currentUpdateStateFunction = stateFunctionDictionary[state].Update;
		} else {
			currentUpdateStateFunction = null;
		}
		
		CurrentState = state;
	}
}
