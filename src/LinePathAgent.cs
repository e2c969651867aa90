using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LinePathAgent.cs is a class that given a path handles movement around said path. Used by LineRunner.
/// Path consists of private class Path, a tuple class containing a LinePath and the index of a segment in it.
/// </summary>
public class LinePathAgent : MonoBehaviour
{
    //Variables to determine movement
    [SerializeField]
    private float movementSpeed = 1f;
    private float totalPathDistance;
    /// <summary>
    /// Measured from the start of pathList, and the only value positions come from.
    /// TotalDistanceTravelled only grows until ClearPath.
    /// </summary>
    private float distanceTravelled;

    public int Index { get; private set; }

    /// <summary>
    /// Needs a non-empty pathList with Index below its Count.
    /// </summary>
    public Quaternion Orientation { get { return pathList[Index].Orientation; } }
    public float TotalDistanceTravelled { get; private set; }

    //A list of paths describing the path
    private List<Path> pathList = new List<Path>();

    /// <summary>
    /// Adds a linepath into pathList.
    /// </summary>
    /// <param name="linePath">The line path is a list of linesegments containing a fromPoint, a toPoint and a controllPoint </param>
    public void AddLinePath(LinePath linePath)
    {
        // Each line segment becomes its own entry at the end. totalPathDistance takes the length
        // as it is now, while GetDistance reads it live later.
        for (int i = 0; i < linePath.lineSegments.Length; i++)
        {
            pathList.Add(new Path(linePath, i));
            totalPathDistance += linePath.lineSegments[i].distance;
        }
    }

    /// <summary>
    /// Removes all linesegments from said linepath from pathList. Used most likely when unspawning a segment.
    /// </summary>
    /// <param name="linePath">The linepath to remove</param>
    public void RemoveLinePath(LinePath linePath)
    {
        // d is the running distance to the end of entry i. Removing an entry the agent has passed
        // shifts distanceTravelled back by its length, so the agent keeps its place. Example:
        // entries 5 and 5 at distance 7; removing the first leaves 2.
        float d = 0;
        for (int i = 0; i < pathList.Count; i++)
        {
            d += pathList[i].GetDistance();
            if (pathList[i].ParentLinePath(linePath))
            {
                if (distanceTravelled >= d)
                {
                    distanceTravelled -= pathList[i].GetDistance();
                    // Shortens d too, so later entries compare against the new path.
                    d -= pathList[i].GetDistance();

                    if (distanceTravelled < 0)
                        distanceTravelled = 0;
                }
                totalPathDistance -= pathList[i].GetDistance();
                pathList.RemoveAt(i);
                // RemoveAt moves the next entry into slot i.
                i--;
            }
        }
        UpdatePosition();
    }


    /// <summary>
    /// Clears whole path AND distance travelled.
    /// </summary>
    public void ClearPath()
    {
        totalPathDistance = 0;
        distanceTravelled = 0;
        Index = 0;
        TotalDistanceTravelled = 0;

        pathList.Clear();
    }

    /// <summary>
    /// Moves movementspeed * Time.deltaTime further along the path and updates the position. Is called in LineRunner.
    /// </summary>
    public void Move()
    {
        if (pathList.Count == 0)
            return;

        // When paused the step is 0, but the position is still refreshed, so a moved segment
        // carries the agent with it.
        float distanceStep = movementSpeed * Time.deltaTime;
        TotalDistanceTravelled += distanceStep;
        distanceTravelled += distanceStep;
        UpdatePosition();
    }


    /// <summary>
    /// Sets the up distance travelled and updates position.
    /// </summary>
    /// <param name="distance"></param>
    public void MoveToDistance(float distance)
    {
        if (pathList.Count == 0)
            return;

        distanceTravelled = distance;
        UpdatePosition();
    }

    /// <summary>
    /// Sets the movement speed.
    /// </summary>
    /// <param name="movementSpeed">Movement speed in meters/second</param>
    public void SetSpeed(float movementSpeed)
    {
        // Negative input becomes 0, so the agent never moves backward.
        this.movementSpeed = Mathf.Clamp(movementSpeed, 0, float.MaxValue);
    }

    /// <summary>
    /// Updates position of object given the distance travelled (stored as float). 
    /// </summary>
    public void UpdatePosition()
    {
        // Subtracts entry lengths until the rest falls inside one, then interpolates straight from
        // its start to its end, so curves are followed as chords. Example: lengths 4 and 6 at
        // distance 7 give Index 1, halfway.
        float restDistance = distanceTravelled;
        Index = 0;
        while (restDistance > 0 && Index < pathList.Count)
        {
            if (restDistance - pathList[Index].GetDistance() < 0)
            {
                transform.position = Vector3.Lerp(pathList[Index].FromPoint, pathList[Index].ToPoint, restDistance / pathList[Index].GetDistance());
                break;
            }

            restDistance -= pathList[Index].GetDistance();
            Index += 1;
        }

        // Past the end, Index equals Count and the agent sits on the last end point. At distance 0
        // it sits on the first start point.
        if (pathList.Count <= Index && pathList.Count > 0)
            transform.position = pathList[pathList.Count - 1].ToPoint;
        else if (distanceTravelled == 0 && pathList.Count > 0)
            transform.position = pathList[0].FromPoint;
    }

    /// <summary>
    /// Path Class, basically just a straight up(down) tuple class, so I know what point and distance together belongs to.
    /// </summary>
    private class Path
    {
        /// <summary>
        /// World points are worked out on every read, so the path follows its transform. FromPoint
        /// is the previous segment's toPoint.
        /// </summary>
        public Vector3 FromPoint { get { return linePath.transform.TransformPoint(linePath.lineSegments[segmentIndex].GetFromPoint(linePath)); } }
        public Vector3 ToPoint { get { return linePath.transform.TransformPoint(linePath.lineSegments[segmentIndex].toPoint); } }

        public Quaternion Orientation { get { return linePath.lineSegments[segmentIndex].lookAtOrientation; } }

        private LinePath linePath;
        private int segmentIndex;
        
        /// <summary>
        /// Path class constructor function. 
        /// </summary>
        /// <param name="linePath">Used to get segment</param>
        /// <param name="segmentIndex">segment index in linepath</param>
        public Path(LinePath linePath, int segmentIndex)
        {
            this.segmentIndex = segmentIndex;
            this.linePath = linePath;
        }

        /// <summary>
        /// Is used to determine path within a line from pathList within a LinePathAgent
        /// </summary>
        /// <param name="linePath">Compared line path in LinePath</param>
        /// <returns>returns true if the LinePath is equal to the parameter</returns>
        public bool ParentLinePath(LinePath linePath)
        {
            return this.linePath == linePath;
        }

        /// <summary>
        /// Returns the distance of the LineSegment.
        /// </summary>
        /// <returns></returns>
        public float GetDistance()
        {
            return linePath.lineSegments[segmentIndex].distance;
        }
    }
}
