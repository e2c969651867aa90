/*
 * Keeps a registry of named modifiers and a separate list of running ones, so callers start and
 * stop behaviours by name while one per-frame call drives every running modifier. Start runs a
 * modifier's Start only when the name is registered and that modifier is not already running, and
 * End runs its End only when it is running. Both collections are created on first use, so
 * modifiers must be registered before any is started.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropertyModifierManager
{
	private Dictionary<string, IPropertyModifier> propertyModifierList;
	
	private List<IPropertyModifier> activeModifierList;
	
	public void AddPropertyModifier (string propertyModifierName, IPropertyModifier propertyModifier)
	{
		if (propertyModifierList == null)
		{
			propertyModifierList = new Dictionary<string, IPropertyModifier>();
		}
		// Dictionary.Add throws on a duplicate name, so each name can be registered only once.
		propertyModifierList.Add(propertyModifierName, propertyModifier);
	}
	
	public void StartPropertyModifier (string propertyModifierName)
	{
		if (activeModifierList == null)
		{
			activeModifierList = new List<IPropertyModifier>();
		}
		
		// Unknown names and modifiers that are already running are ignored, so Start is never
		// called twice on a running modifier.
		if (propertyModifierList.ContainsKey(propertyModifierName) && !activeModifierList.Contains(propertyModifierList[propertyModifierName]))
		{
			propertyModifierList[propertyModifierName].Start();
			activeModifierList.Add(propertyModifierList[propertyModifierName]);
		}
	}
	
	public void EndPropertyModifier (string propertyModifierName)
	{
		if (activeModifierList != null && propertyModifierList.ContainsKey(propertyModifierName) && activeModifierList.Contains(propertyModifierList[propertyModifierName]))
		{
			propertyModifierList[propertyModifierName].End();
			activeModifierList.Remove(propertyModifierList[propertyModifierName]);
		}
	}
	
	public void EndPropertyModifier (IPropertyModifier propertyModifier)
	{
		if (activeModifierList != null && activeModifierList.Contains(propertyModifier))
		{
			propertyModifier.End();
			activeModifierList.Remove(propertyModifier);
		}
	}
	
	public bool HasPropertyModifier (string propertyModifierName)
	{
		return activeModifierList != null && propertyModifierList.ContainsKey(propertyModifierName) && activeModifierList.Contains(propertyModifierList[propertyModifierName]);
	}
	
	public void UpdatePropertyModifier ()
	{
		if (activeModifierList == null)
		{
			return;
		}
		
		// Count is re-read on each pass; when the only running modifier ends itself and starts
		// another, the new one lands at index 0 and first updates on the next frame.
		for (int a = 0; a < activeModifierList.Count; ++a)
		{
			activeModifierList[a].Update();
		}
	}
	
	public void ClearPropertyModifiers()
	{
		if (activeModifierList == null)
		{
			return;
		}
		
		// Ends from the front until the list is empty, calling End on each; the registry itself is
		// kept.
		while (activeModifierList.Count > 0)
		{
			activeModifierList[0].End();
			activeModifierList.RemoveAt(0);
		}
	}
}
