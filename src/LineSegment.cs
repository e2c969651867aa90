using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is used to determine the LineSegment in a LinePath
/// </summary>
[System.Serializable]
public class LineSegment
{
    public SegmentType type;

    public Vector3 fromPoint;
    public Vector3 toPoint;
    public Vector3 controllPoint;
    /// <summary>
    /// Must equal this segment's position in lineSegments. GetFromPoint uses fromPoint only at
    /// index 0.
    /// </summary>
    public int segmentIndex;

    public float distance;
    public Quaternion lookAtOrientation;

    /// <summary>
    /// PaperImplemenation of Catmull-Rom spline formula. Takes normalized input with 4 points.
    /// </summary>
    /// <param name="points"></param>
    /// <param name="t"></param>
    private static Vector3 CatmullRomSplineFormula(Vector3[] points, float t)
    {
        // Uniform Catmull-Rom from points[1] (t = 0) to points[2] (t = 1). points[0] and points[3]
        // only shape the tangents.
        return 0.5f * (2f * points[1] + (-points[0] + points[2]) * t + (2f * points[0] - 5f * points[1] + 4f * points[2] - points[3]) * Mathf.Pow(t, 2) + (-points[0] + 3f * points[1] - 3f * points[2] + points[3]) * Mathf.Pow(t, 3));
    }

    /// <summary>
    /// Used to compute a point from the t-value on the LineSegment.
    /// </summary>
    /// <param name="lineObject">Used to determine the line</param>
    /// <param name="t">From 0 to 1, how far into the linesegment</param>
    /// <returns>Position on the line segment</returns>
    public Vector3 GetPoint(LinePath lineObject, float t)
    {
        switch (type)
        {
            case SegmentType.Straight:
                {
                    return Vector3.Lerp(GetFromPoint(lineObject), toPoint, t);
                }
            case SegmentType.Curve: //Catmull-Rom Spline
                {
                    // The curve passes through the from, control and to points. The control point
                    // is reached at t = 0.5.
                    return CatmullRomLerp(new Vector3[] { GetFromPoint(lineObject), controllPoint, toPoint }, t);
                }

        }
        return Vector3.zero;
    }

    /// <summary>
    /// Used to determine the start of this LineSegment.
    /// </summary>
    /// <param name="lineObject">LinePath that describes the line</param>
    /// <returns>Startpoint of the linesegment</returns>
    public Vector3 GetFromPoint(LinePath lineObject)
    {
        if (segmentIndex == 0)
            return fromPoint;

        return lineObject.lineSegments[segmentIndex - 1].toPoint;
    }

    /// <summary>
    /// Updates the line length (distance) and the normal orientation (direction you should face to follow the path correctly).
    /// </summary>
    /// <param name="lineObject">LinePath that describes the line </param>
    /// <param name="resolutionPerSegment"> How many points the distance calculation is performed with</param>
    public void UpdateDistance(LinePath lineObject, int resolutionPerSegment)
    {
        distance = 0;
        // Sums world-space chord lengths, so curves measure a little short and a resolution of 0
        // gives 0. Example: resolution 2 on a straight 10-unit segment gives 5 + 5.
        for (int i = 1; i <= resolutionPerSegment; i++)
        {
            distance += Vector3.Distance(lineObject.transform.TransformPoint(GetPoint(lineObject, (i - 1) / (float)resolutionPerSegment)), lineObject.transform.TransformPoint(GetPoint(lineObject, i / (float)resolutionPerSegment)));
        }
        // Uses the start-to-end chord, so on a curve this is the overall heading, not the tangent.
        lookAtOrientation = Quaternion.LookRotation(lineObject.transform.TransformPoint(GetPoint(lineObject, 1)) - lineObject.transform.TransformPoint(GetPoint(lineObject, 0)));
    }

    /// <summary>
    /// Performs lerp on Catmull-Rom spline. (Works with more or less points than four)
    /// </summary>
    /// <param name="points">Array of points to perform lerp with</param>
    /// <param name="t"> complete lerp on segment</param>
    /// <returns>Position on lerp</returns>
    private Vector3 CatmullRomLerp(Vector3[] points, float t)
    {
        // tPiece picks the span. With 3 points, t = 0.75 gives 1.5, which is span 1 at local 0.5.
        float tPiece = (t * (points.Length - 1));
        int index = Mathf.FloorToInt(tPiece);
        List<Vector3> p = new List<Vector3>();

        for (int i = index - 1, iMax = index + 4; i < iMax; i++)
        {
            // Neighbours outside the array repeat the end point, which keeps the first and last
            // spans defined. At t = 1 the local t is 0 and the result is exactly the last point.
            if (i < 0)
                p.Add(points[0]);
            else if (i >= points.Length)
                p.Add(points[points.Length - 1]);
            else
                p.Add(points[i]);
        }
        return CatmullRomSplineFormula(p.ToArray(), tPiece - index);
    }

    //Enumerable for curve used to determin the mathematical algorithm to find point on the LineSegment.
    public enum SegmentType
    {
        Straight,
        Curve
    }
}
