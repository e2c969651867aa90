/*
 * Two lifecycle contracts with Start, Update and End; the generic one passes the old and new
 * states.
 */
using UnityEngine;

public interface IPropertyModifier
{
	void Start();
	void Update();
	void End();
}

public interface ISimpleStateFunctions<T>
{
	
	void Start(T oldState, T newState);
	void Update(T state);
	void End(T oldState, T newState);
}
