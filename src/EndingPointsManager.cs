using UnityEngine;

/// <summary>
/// Finds where an ending happens in the world, through the markers placed in the scene.
/// </summary>
public static class EndingPointsManager
{
    /// <summary>
    /// Null when the scene holds no marker for that ending.
    /// </summary>
    public static EndingPositionMarker GetMarker(EndingTypes ending)
    {
        foreach (var marker in Object.FindObjectsOfType<EndingPositionMarker>())
        {
            if (marker.endingType == ending)
                return marker;
        }
        return null;
    }
}
