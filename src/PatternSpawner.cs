using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Places one pooled pattern at a randomly chosen enabled spawn point each time this object is
/// enabled, and hands it back to the pool when disabled.
/// </summary>
public class PatternSpawner : MonoBehaviour
{
	
	GameObject currentPattern;
	List<SpawnPoint> activeSpawnPoints;

	
	public SpawnPoint[] spawnPoints = new SpawnPoint[0];
	public int centerPoint = 4;

	
	
	void Awake()
    {
		activeSpawnPoints = new List<SpawnPoint>();
		for(int i = 0; i < spawnPoints.Length; ++i)
        {
			// Only enabled points can be chosen at random; centerPoint indexes the serialized
			// array.
			if(spawnPoints[i].enable)
            {
				activeSpawnPoints.Add(spawnPoints[i]);
			}
		}
	}

	
    void SetPosition(Transform objectTransform, Transform targetObject, SpawnPoint spawnPoint)
    {
        // Get property
        PickupProperty prop = objectTransform.GetComponent<PickupProperty>();

        // Reset parent
        objectTransform.parent = transform;

        // Get location of player
        Vector3 positionToTarget = transform.InverseTransformPoint(targetObject.position);

        // Set position of patttern
        if (!prop.moveable)
        {
            // Fixed patterns sit exactly on the point and ignore where the player is.
            objectTransform.localPosition = spawnPoint.point;
        }
        else if (Vector3.Distance(positionToTarget, spawnPoint.point) > spawnPoint.radius)
        {
            // Z is dropped so the pattern only slides in the point's X/Y plane toward the player
            // and keeps the point's depth.
            Vector3 calculatedPosition = positionToTarget - spawnPoint.point;
            calculatedPosition.z = 0;

            // Clamps to the rim of the circle nearest the player, e.g. point (0,1,0), radius 1,
            // player at (3,1,0) gives (1,1,0).
            objectTransform.localPosition = spawnPoint.point + calculatedPosition.normalized * spawnPoint.radius;
        }
        else
        {
            // The player is already inside the radius, so pick any spot within it.
            Vector2 furtherPos = Random.insideUnitCircle * spawnPoint.radius;
            objectTransform.localPosition = spawnPoint.point + new Vector3(furtherPos.x, furtherPos.y);
        }

        // Set rotation of pattern
        objectTransform.rotation = Quaternion.identity;
    }

	
	void OnEnable()
    {
		// With no enabled spawn points the random index below would be out of range.
		if(activeSpawnPoints.Count == 0) //extreme case
			return; 

        // set pattern position
		SpawnPoint spawnPoint;

		if(GameplayManager.Instance.ChangedDifficulty)
		{
			// After a difficulty change the pattern goes to the centre point, enabled or not.
			spawnPoint = spawnPoints[centerPoint];
		}
		else 
		{
			spawnPoint = activeSpawnPoints[Random.Range(0, activeSpawnPoints.Count)];
		}

        // retrieve pattern object
		currentPattern = ObjectInstanceManager.Instance.GetNextPattern(spawnPoint.positionType, GameplayManager.Instance.CurrentDifficulty);

		// The pool may have no pattern for this position and difficulty.
		if(currentPattern == null) // extreme case
			return;

        // Set position
        SetPosition(currentPattern.transform, GameplayManager.Instance.CharacterTransform, spawnPoint);
    }

    void OnDisable()
    {
		if(spawnPoints.Length == 0) //extreme case
			return;

		// Only return the pattern if it is still parented here; if it was reparented it is no
		// longer ours to store.
		if(currentPattern != null && ObjectInstanceManager.Instance != null && currentPattern.transform.parent == transform) // return pooled object to location
		{
			ObjectInstanceManager.Instance.StoreObject ("PATTERNS", currentPattern);
			currentPattern = null;
		}
	}

	#region Nested Classes
	[System.Serializable()]
    public class SpawnPoint
    {
        public Vector3 point = Vector3.up;
        public float radius = 1f;
        public bool enable = true;

        public PickupProperty.PositionEnum positionType = PickupProperty.PositionEnum.TopLeft;
	}
	#endregion
}
