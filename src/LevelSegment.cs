/*
 * Level segment whose start and end IDs are plain values set in the Inspector, exposed through the
 * base class's ID properties.
 */
using UnityEngine;

public class LevelSegment : AbstractSegment<int>
{
    [SerializeField]
    private int segmentID;

    [SerializeField]
    private int endSegmentID;

    override public int SegmentID
    {
        get
        {
            return segmentID;
        }

    }

    override public int SegmentEndID
    {
        get
        {
            return endSegmentID;
        }
    }
}
