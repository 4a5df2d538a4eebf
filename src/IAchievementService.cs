using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Both methods key achievements by EndingTypes rather than by the string ids, so the mapping from
/// ending to id belongs to the implementation.
/// </summary>
public interface IAchievementService
{
    /// <summary>
    /// Unlock the corresponding achievement
    /// </summary>
    /// <param name="type">EndingType</param>
    void UnlockAchievement(EndingTypes type);

    /// <summary>
    /// When the game opens, it checks this list and unlocks the corresponding achievements is any of the endings on it wasn't unlocked before
    /// </summary>
    /// <param name="unlockedEndings">List of Endings to be checked and unlocked if detected</param>
    void SynchronizeEndingAchievements(List<EndingTypes> unlockedEndings);
}
