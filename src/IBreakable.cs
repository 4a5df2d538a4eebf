using UnityEngine;

/// <summary>
/// Any instance of any class that has this interface can be broken
/// Mostly used by enemy damage dealer to call the break method of the target
/// </summary>
public interface IBreakable
{
    /// <summary>
    /// Execute the necessary code  to break 
    /// </summary>
    void Break();
}
