/*
 * Picks a random registered segment name for an identifier, or null when none are registered.
 */
using UnityEngine;

public class RunnerSegmentManager : AbstractSegmentSelectionManager<int>
{
    public override string GetNextSegment(int currentSegmentIdentifier)
    {
        string[] selections = GetSegmentNames(currentSegmentIdentifier);

        if (selections == null)
            return null;

        return selections[Random.Range(0, selections.Length)];
    }
}
