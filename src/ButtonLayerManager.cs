/*
 * Base class that maps button object names to actions that subclasses register, and runs the
 * action for a clicked child by its GameObject name. After a click, further clicks are dropped
 * until a coroutine clears the lock one frame later. The last dispatched button object is kept so
 * handlers can read which one fired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ButtonLayerManager : MonoBehaviour
{
	Dictionary<string, System.Action> buttonFunctionDictionary;
	GameObject clickedButtonObj;
	bool hasButtonPressed;

	protected void AddButtonFunction(string buttonName, System.Action buttonFunction)
	{
		if(buttonFunctionDictionary == null)
		{
			buttonFunctionDictionary = new Dictionary<string, System.Action> ();
		}

		// A repeated name keeps its first action, and a null action is not stored.
		if(buttonFunctionDictionary.ContainsKey(buttonName) || buttonFunction == null)
			return;

		buttonFunctionDictionary.Add(buttonName, buttonFunction);
	}

	public void CallButtonClicked(GameObject clickedObject)
	{
		if(hasButtonPressed)
			return;

		hasButtonPressed = true;
		string buttonName = clickedObject.name;
		// Unknown names still take the lock, so they also swallow other clicks for that frame.
		if(buttonFunctionDictionary.ContainsKey(buttonName))
		{
			clickedButtonObj = clickedObject;
			buttonFunctionDictionary[buttonName]();
		}

		StartCoroutine(WaitForFrameYield());
	}

	IEnumerator WaitForFrameYield()
	{
		yield return null; // wait for a frame
		hasButtonPressed = false;
	}

	public void EnableButtons()
	{
		enabled = true;
	}

	public void DisableButtons()
	{
		enabled = false;
	}

	public GameObject GetClickedButtonObj()
	{
		return clickedButtonObj;
	}	
}
