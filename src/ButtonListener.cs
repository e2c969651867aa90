/*
 * Forwards this object's click to the nearest ButtonLayerManager on a parent or higher ancestor,
 * passing its own GameObject so the manager can dispatch by name. The search runs in Awake and
 * again in Start, returning at once if a manager was already found.
 */
using UnityEngine;

public class ButtonListener : MonoBehaviour
{
	ButtonLayerManager buttonLayerManager;

	void Awake()
	{
		FindButtonLayerManager();
	}

	void Start()
	{
		FindButtonLayerManager();
	}

	void FindButtonLayerManager()
	{
		if(buttonLayerManager != null) 
			return;

		Transform parent = gameObject.transform.parent;
		ButtonLayerManager buttonManagerParent = null;

		// Starts at the parent, not this object, and stops at the first ancestor that has a
		// manager.
		while(parent != null && buttonManagerParent == null)
		{
			buttonManagerParent = parent.GetComponent<ButtonLayerManager>();
			parent = parent.parent;
		}

		if(buttonManagerParent != null)
		{
			buttonLayerManager = buttonManagerParent;
		}
	}
	
	void OnClick()
	{
		if(buttonLayerManager != null)
		{
			buttonLayerManager.CallButtonClicked(gameObject);
		}
	}
}
