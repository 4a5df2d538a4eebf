using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Met when the active scene's name compares to sceneName as the comparator says, e.g. NotEquals
/// "6.Ending" everywhere but the ending scene.
/// </summary>
[Serializable]
public class SceneRequirement : ITriggerRequirement
{
    public ComparatorType comparator = ComparatorType.Equals;
    public string sceneName;

    public bool CheckRequirement()
    {
        return ComparatorUtils.Compare(SceneManager.GetActiveScene().name, comparator, sceneName);
    }
}
