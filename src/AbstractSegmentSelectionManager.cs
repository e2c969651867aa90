using System.Collections.Generic;
using UnityEngine;

//Public abstract class for segment selection. (Don't need to use the abstract level generation stuff)
public abstract class AbstractSegmentSelectionManager<T>
{
    /// <summary>
    /// Created on the first AddSegmentNames call and null until then.
    /// </summary>
    private Dictionary<T, List<string>> segmentNames;

    /// <summary>
    /// Tell AbstractSelectionManager the name of a new segment declared from Start().
    /// </summary>
    /// <param name="segmentIdentifier"></param>
    /// <param name="segmentName"></param>
    public void AddSegmentNames(T segmentIdentifier, string segmentName)
    {
        if (segmentNames == null)
            segmentNames = new Dictionary<T, List<string>>();

        if (!segmentNames.ContainsKey(segmentIdentifier))
            segmentNames.Add(segmentIdentifier, new List<string>());

        // A name added twice under the same identifier is stored once.
        if (!segmentNames[segmentIdentifier].Contains(segmentName))
            segmentNames[segmentIdentifier].Add(segmentName);
    }
    /// <summary>
    /// Return a list of segments that connect from the segment identifier.
    /// </summary>
    /// <param name="segmentIdentifier"></param>
    /// <returns>Returns a list of segment names that the identifier can connect to.</returns>
    protected string[] GetSegmentNames(T segmentIdentifier)
    {
        // Throws if no name was ever added, because the dictionary is still null. An identifier
        // with no entry returns null, not an empty array.
        if (!segmentNames.ContainsKey(segmentIdentifier))
            return null;

        return segmentNames[segmentIdentifier].ToArray();
    }
    /// <summary>
    /// LevelManager passes the end ID of the last placed segment and sends the returned name
    /// straight to GetObject.
    /// </summary>
    public abstract string GetNextSegment(T currentSegmentIdentifier);
}
