using System.IO;
using UnityEngine;

/// <summary>
/// The game's start. This part names the save files.
/// </summary>
public static partial class Bootstrap
{
    /// <summary>
    /// The path of a save file in Application.persistentDataPath.
    /// </summary>
    public static string GenerateSavePath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }
}
