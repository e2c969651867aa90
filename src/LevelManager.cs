using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// LevelManager stores and removes segments from the level. It uses AbstractObjectInstanceManager to restore and get segments. It uses AbstractSegmentSelectionManager to get the next segment that is going to be connected. Level could not be generated without Object and segment managers 
/// </summary>
/// <typeparam name="T">Variable type used to identify segment.</typeparam>
public class LevelManager<T>
{
    public const string LEVEL_SEGMENT = "LEVEL_SEGMENT";
    public const string POWER_UPS = "POWER_UPS";

    private AbstractObjectInstanceManager objectInstanceManager;
    private AbstractSegmentSelectionManager<T> segmentSelectionManager;
    private List<AbstractSegment<T>> levelSegments;

    /// <summary>
    /// Constructor for level manager, you need to make your own AbstractObjectInstanceManager and AbstractSegmentSelectionManager.
    /// </summary>
    /// <param name="objectInstanceManager"></param>
    /// <param name="segmentSelectionManager"></param>
    public LevelManager(AbstractObjectInstanceManager objectInstanceManager, AbstractSegmentSelectionManager<T> segmentSelectionManager)
    {
        this.objectInstanceManager = objectInstanceManager;
        this.segmentSelectionManager = segmentSelectionManager;
        levelSegments = new List<AbstractSegment<T>>();
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException when no segment is placed, because the list is never null
    /// after construction.
    /// </summary>
    public AbstractSegment<T> FirstSegment
    {
        get
        {
            if (levelSegments == null)
                return null;

            return levelSegments[0];
        }
    }

    public AbstractSegment<T> LastSegment
    {
        get
        {
            if (levelSegments == null)
                return null;

            return levelSegments[levelSegments.Count - 1];
        }
    }

    /// <summary>
    /// Order matters. The start segment begins the runner's path, and safe segments are chained
    /// ahead of it. Back segments are then prepended behind the start, and only after that are
    /// forward segments chosen from the last safe one's end ID. Unknown safe or back identifiers
    /// throw NullReferenceException, not the start check's exception.
    /// </summary>
    public void CreateLevel(int forwardSegments, int safeSegments, string safeSegmentIdentifier, int backSegments, string backSegmentIdentifier, string startSegmentIdentifier, LineRunner lineRunner)
    {
        //Check if level is made and clear that down and restart
        ClearLevel();

        //Instantiate the starting segment
        GameObject startPrefab = objectInstanceManager.GetObject(LEVEL_SEGMENT, startSegmentIdentifier);

        if (startPrefab == null)
            throw new System.Exception("Start segment not found.");

        levelSegments.Add(startPrefab.GetComponent<AbstractSegment<T>>());
        // SetLinePath also snaps the runner's position and rotation onto the path.
        lineRunner.SetLinePath(startPrefab.GetComponent<AbstractSegment<T>>().linePath);

        //Instantiate the safe segments
        for (int i = 0; i < safeSegments; i++)
        {
            GameObject safePrefab = objectInstanceManager.GetObject(LEVEL_SEGMENT, safeSegmentIdentifier);
            safePrefab.GetComponent<AbstractSegment<T>>().ConnectFrontSegment(LastSegment);
            lineRunner.AddLinePath(safePrefab.GetComponent<AbstractSegment<T>>().linePath);
            levelSegments.Add(safePrefab.GetComponent<AbstractSegment<T>>());
        }

        //Instantiate the back segments
        for (int i = 0; i < backSegments; i++)
        {
            GameObject backPrefab = objectInstanceManager.GetObject(LEVEL_SEGMENT, backSegmentIdentifier);
            // Each back segment joins behind the current first one and becomes the new first, so
            // the chain grows backward. Their paths are never given to the runner.
            backPrefab.GetComponent<AbstractSegment<T>>().ConnectBackSegment(FirstSegment);
            levelSegments.Insert(0, backPrefab.GetComponent<AbstractSegment<T>>());
        }

        //Instantiate the forward segments
        for (int i = 0; i < forwardSegments; i++)
        {
            // LastSegment is still the end of the safe chain, because back segments were inserted
            // at index 0.
            AddNextSegment(lineRunner);
        }
    }
    public void AddNextSegment(LineRunner lineRunner)
    {
        //Get the next segment
        GameObject nextPrefab = objectInstanceManager.GetObject(LEVEL_SEGMENT, segmentSelectionManager.GetNextSegment(LastSegment.SegmentEndID));

        //Make connection
        nextPrefab.GetComponent<AbstractSegment<T>>().ConnectFrontSegment(LastSegment);
        levelSegments.Add(nextPrefab.GetComponent<AbstractSegment<T>>());
        lineRunner.AddLinePath(nextPrefab.GetComponent<AbstractSegment<T>>().linePath);
    }

    /// <summary>
    /// Returns the object to the instance manager, then drops it from the list. With a runner,
    /// removing the path can shift the runner's stored distance, as LinePathAgent.RemoveLinePath
    /// describes.
    /// </summary>
    public void RemoveSegment(AbstractSegment<T> segment, LineRunner lineRunner)
    {
        objectInstanceManager.StoreObject(LEVEL_SEGMENT, segment.gameObject);
        levelSegments.Remove(segment);
        if (lineRunner != null)
            lineRunner.RemoveLinePath(segment.linePath);
    }

    /// <summary>
    /// Passes null, so the runner's path entries are left for the caller to clear.
    /// </summary>
    public void ClearLevel()
    {
        while (levelSegments.Count > 0)
            RemoveSegment(levelSegments[0], null);
    }
}
