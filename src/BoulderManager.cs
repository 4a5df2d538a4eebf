using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Twin of the removed-tiles list of TilemapManager for boulder groups, identified by their sibling
/// index. The list starts empty with every scene load.
/// </summary>
public static class BoulderManager
{
    private static readonly List<int> removedBoulders = new List<int>();

    static BoulderManager()
    {
        SceneManager.sceneLoaded += (scene, mode) => removedBoulders.Clear();
    }

    public static void AddRemovedBoulder(int id)
    {
        removedBoulders.Add(id);
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the internal list.
    /// </summary>
    public static List<int> GetCurrentRemovedBoulders() => new List<int>(removedBoulders);

    /// <summary>
    /// Hides the boulder groups at these sibling indices, as if they had exploded.
    /// </summary>
    public static void RemoveBoulders(List<int> ids)
    {
        removedBoulders.AddRange(ids);
        foreach (var boulder in Object.FindObjectsOfType<Boulder>())
        {
            var group = boulder.transform.parent;
            if (group != null && ids.Contains(group.GetSiblingIndex()))
                group.gameObject.SetActive(false);
        }
    }
}
