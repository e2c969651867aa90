using UnityEngine;

/// <summary>
/// AbstractSegment class for LevelManager and segment selection, which is intended to be inherited from. 
/// Abstract class has two main intentions. 1. Provide connection properties and functions for easy connections. 
/// 2 Keep needed variables for LevelManager (mainly LinePath in this case). 
/// </summary>
/// <typeparam name="T">Variable type used to identify segment.</typeparam>
public abstract class AbstractSegment<T> : MonoBehaviour
{
	public Vector3 startAlignmentOffset; //In hindsight this should probably be (transform + position OFFEST)
	public Vector3 endAlignmentOffset;
	public LinePath linePath;

	public abstract T SegmentID { get;}
	public abstract T SegmentEndID { get;}

    /// <summary>
    /// Moves this segment so its start point lands on the source's end point. Rotation is left
    /// unchanged.
    /// </summary>
    public void ConnectFrontSegment(AbstractSegment<T> sourceSegment)
    {
        transform.position = sourceSegment.GetTransformedEndOffset();
        // TransformPoint(start) minus position is the start offset after rotation and scale, and
        // it does not depend on position. Example: source end (10,0,0) and offset (-5,0,0) give
        // position (15,0,0).
        transform.position += -(GetTransformedStartOffset() - transform.position);
    }
    /// <summary>
    /// Mirror of ConnectFrontSegment: this segment's end point lands on the source's start point.
    /// </summary>
    public void ConnectBackSegment(AbstractSegment<T> sourceSegment)
    {
        transform.position = sourceSegment.GetTransformedStartOffset();
        transform.position += -(GetTransformedEndOffset() - transform.position);
    }
    public Vector3 GetTransformedEndOffset()
    {
        return transform.TransformPoint(endAlignmentOffset);
    }

    public Vector3 GetTransformedStartOffset()
    {
        return transform.TransformPoint(startAlignmentOffset);
    }
}
