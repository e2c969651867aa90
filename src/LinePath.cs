using UnityEngine;

/// <summary>
/// LinePath.cs describes a LinePath given to LinePathAgent.cs by LineRunner.
/// </summary>
public class LinePath : MonoBehaviour
{
    public float totalDistance;

    /// <summary>
    /// The default is one straight segment from (-5,0,0) to (5,0,0) in local space. Its distance
    /// stays 0 until UpdateLineDistances runs.
    /// </summary>
    public LineSegment[] lineSegments = new LineSegment[] { new LineSegment() { controllPoint = Vector3.zero, fromPoint = Vector3.left * 5, toPoint = Vector3.right * 5 } };
    public int partsPerSegment = 2;

    /// <summary>
    /// Returns a point in the line normalized between 0 and 1
    /// </summary>
    /// <param name="t">normalized point</param>
    /// <returns>Position of normalized point</returns>
    public Vector3 GetNormalizedPoint(float t)
    {
        //It does not even matter that LineSegements can have different distances. THIS IS NORMALIZED
        float pointValue = t * lineSegments.Length;
        // Every segment gets an equal share of t whatever its length. The Min keeps t = 1 inside
        // the array. Example: 3 segments and t = 0.5 give segment 1 at local 0.5.
        int segmentIndex = Mathf.Min(Mathf.FloorToInt(pointValue), lineSegments.Length - 1);
        return transform.TransformPoint(lineSegments[segmentIndex].GetPoint(this, pointValue - segmentIndex));
    }

    /// <summary>
    /// Returns the position in the line after the given distance.
    /// </summary>
    /// <param name="distanceCovered"></param>
    public Vector3 GetPositionInLine(float distanceCovered)
    {
        float totalDistance = 0;

        for (int i = 0; i < lineSegments.Length; i++)
        {
            totalDistance += lineSegments[i].distance;

            // Takes the first segment whose running total reaches distanceCovered and counts back
            // from its end. Example: lengths 4 and 6 at distance 7 give t = 1 - 3/6 = 0.5.
            if (distanceCovered > totalDistance)
                continue;

            return transform.TransformPoint(lineSegments[i].GetPoint(this, 1 - (totalDistance - distanceCovered) / lineSegments[i].distance));
        }

        return transform.TransformPoint(lineSegments[lineSegments.Length - 1].toPoint);
    }

    /// <summary>
    /// Returns RUN direction of the segment. 
    /// </summary>
    /// <param name="distanceCovered"></param>
    public Quaternion GetOrientationInLine(float distanceCovered)
    {
        float totalDistance = 0;

        for (int i = 0; i < lineSegments.Length; i++)
        {
            totalDistance += lineSegments[i].distance;

            if (distanceCovered > totalDistance)
                continue;

            return lineSegments[i].lookAtOrientation;
        }

        return lineSegments[lineSegments.Length - 1].lookAtOrientation;
    }

    /// <summary>
    /// Update all linesegments in a LinePath
    /// </summary>
    public void UpdateLineDistances()
    {
        // Must run after points or the transform change, because lengths are measured in world
        // space. The agent reads these lengths.
        totalDistance = 0;
        for (int i = 0; i < lineSegments.Length; i++)
        {
            lineSegments[i].UpdateDistance(this, partsPerSegment);
            totalDistance += lineSegments[i].distance;
        }
    }
}
