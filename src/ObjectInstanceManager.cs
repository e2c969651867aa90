/*
 * Registers level segments, pickups, vehicles, patterns and particles under fixed category keys,
 * then serves and returns them through the base class's GetObject and StoreObject. Each pattern is
 * also fed to a PatternSpawnerManager under its prefab's position flags and difficulty, and
 * GetNextPattern queries that manager. A pending difficulty change from GameplayManager overrides
 * that choice once with the wall pattern. Particles are returned to their store automatically
 * after one duration of their system.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectInstanceManager : AbstractObjectInstanceManager
{
    [SerializeField]
    private GameObject[] levelObjectInstance;
    [SerializeField]
    private GameObject[] itemPickupInstance;
    [SerializeField]
    private GameObject[] vehiclePrefabs;
    [SerializeField]
    private GameObject[] webFluidPatternPrefabs;

    [SerializeField]
    private string webFluidPatternWall;

    [SerializeField]
    private GameObject[] particles;

    private PatternSpawnerManager patternSpawnManager;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; MedalionPickup reaches the manager through it.
    /// </summary>
    private static ObjectInstanceManager _instance = null;

    public static ObjectInstanceManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;

        for (int i = 0; i < levelObjectInstance.Length; i++)
        {
            AddObjectPrefab("LEVEL_SEGMENT", levelObjectInstance[i]);
        }

        for (int i = 0; i < itemPickupInstance.Length; i++)
        {
            AddObjectPrefab("POWER_UPS", itemPickupInstance[i]);
        }
        
        for(int i = 0; i < vehiclePrefabs.Length; i++)
        {
            AddObjectPrefab("PROPS", vehiclePrefabs[i]);
        }

        patternSpawnManager = new PatternSpawnerManager();

        for (int i = 0; i < webFluidPatternPrefabs.Length; i++)
        {
            AddObjectPrefab("PATTERNS", webFluidPatternPrefabs[i]);

            // Each pattern prefab needs a PickupProperty, and its name is the key later passed
            // back to GetObject.
            patternSpawnManager.AddPattern(webFluidPatternPrefabs[i].name, webFluidPatternPrefabs[i].GetComponent<PickupProperty>().positionFlags, webFluidPatternPrefabs[i].GetComponent<PickupProperty>().difficulty);
        }

        for (int i = 0; i < particles.Length; i++)
        {
            AddObjectPrefab("PARTICLES", particles[i]);
        }
    }

    /// <summary>
    /// Uses only the serialized prefabs, not anything built in Awake, and registers each segment's
    /// SegmentID with its prefab name.
    /// </summary>
    public void SetLevelSelections(RunnerSegmentManager runnerSegmentManager)
    {
        for (int i = 0; i < levelObjectInstance.Length; i++)
        {
            AbstractSegment<int> segment = levelObjectInstance[i].GetComponent<AbstractSegment<int>>();

            runnerSegmentManager.AddSegmentNames(segment.SegmentID, segment.name);
        }
    }

    public GameObject GetNextPattern(PickupProperty.PositionEnum positionType, PickupProperty.DifficultyEnum difficulty)
    {
        if (GameplayManager.Instance.ChangedDifficulty)
        {
            // The requested position and difficulty are ignored for this one call.
            GameplayManager.Instance.ClearChangedDifficulty();
            return GetObject("PATTERNS", webFluidPatternWall);
        }

        return GetObject("PATTERNS", patternSpawnManager.GetNextPattern(positionType, difficulty));
    }

    public void EmitParticle(string particleName, Vector3 worldPos)
    {
        var particleObj = GetObject("PARTICLES", particleName);

        particleObj.transform.position = worldPos;

        StartCoroutine(DelayToStoreParticle(particleObj.GetComponent<ParticleSystem>()));
    }

    private IEnumerator DelayToStoreParticle(ParticleSystem particle)
    {
        particle.Play();
        // Waits one emission duration of the system before returning the object to the PARTICLES
        // store.
        yield return new WaitForSeconds(particle.duration);

        StoreObject("PARTICLES", particle.gameObject);
    }

	void OnDestroy()
	{
        _instance = null;
	}
}
