using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one pool per object type and prefab name. GetObject hands out a stored instance before
/// making a new one; StoreObject deactivates an instance and keeps it, under its parent, for the
/// next GetObject of its name.
/// </summary>
public abstract class AbstractObjectInstanceManager : MonoBehaviour
{
    private Dictionary<string, Dictionary<string, GameObject>> prefabs = new Dictionary<string, Dictionary<string, GameObject>>();
    private Dictionary<string, List<GameObject>> storedObjects = new Dictionary<string, List<GameObject>>();

    protected void AddObjectPrefab(string objectType, GameObject prefab)
    {
        if (!prefabs.ContainsKey(objectType))
            prefabs.Add(objectType, new Dictionary<string, GameObject>());

        prefabs[objectType][prefab.name] = prefab;
    }

    /// <summary>
    /// Returns an active instance named as its prefab, or null for a name that was never added.
    /// </summary>
    public GameObject GetObject(string objectType, string objectName)
    {
        if (objectName == null || !prefabs.ContainsKey(objectType) || !prefabs[objectType].ContainsKey(objectName))
            return null;

        List<GameObject> stored = GetStoredObjects(objectType, objectName);

        GameObject instance;
        if (stored.Count > 0)
        {
            instance = stored[stored.Count - 1];
            stored.RemoveAt(stored.Count - 1);
        }
        else
        {
            instance = Instantiate(prefabs[objectType][objectName]) as GameObject;
            // The pools and the segment selections go by name, so the "(Clone)" suffix is dropped.
            instance.name = objectName;
        }

        instance.SetActive(true);
        return instance;
    }

    /// <summary>
    /// An object already stored is not stored twice, e.g. a picked-up pickup that is stored again
    /// with its segment.
    /// </summary>
    public void StoreObject(string objectType, GameObject instance)
    {
        List<GameObject> stored = GetStoredObjects(objectType, instance.name);
        if (stored.Contains(instance))
            return;

        instance.SetActive(false);
        stored.Add(instance);
    }

    private List<GameObject> GetStoredObjects(string objectType, string objectName)
    {
        string key = objectType + "/" + objectName;
        if (!storedObjects.ContainsKey(key))
            storedObjects.Add(key, new List<GameObject>());

        return storedObjects[key];
    }
}
