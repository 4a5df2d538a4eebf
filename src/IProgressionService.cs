/*
 * Progression contract: it tracks unlocked endings and milestones, hints, the time-attack flag,
 * accumulated play time and the current jail, and derives counts and proportions from them.
 * Unlocking an ending is announced through onEndingUnlocked, and Reload takes a flag that
 * suppresses onProgressionLoaded.
 */
using RSG;
using System;
using System.Collections.Generic;

public interface IProgressionService
{
    event Action onProgressionLoaded;
    event Action<EndingData> onEndingUnlocked;

    int TotalDaysPassed { get; }
    EndingData EndingUnlockedInLastRun { get; }
    List<EndingTypes> UnlockedEndings { get; }
    int UnlockedEndingsCount { get; }
    List<EndingData> GetAllEndings();
    int EndingsEnabled { get; }
    float EndingsUnlockedProportion { get; }
    float GameProgressionProportion { get; }
    float GameProgressionPercentaje { get; }
    bool AllEndingsUnlocked { get; }
    int CurrentJail { get; set; }

    bool IsEndingUnlocked(EndingTypes ending);
    int GetEndingNumber(EndingTypes ending);
    void UnlockEnding(EndingTypes ending);
    void LockEnding(EndingTypes ending);
    EndingData GetEndingData(EndingTypes ending);
    bool IsMilestoneUnlocked(MilestoneTypes milestone);
    void UnlockMilestone(MilestoneTypes milestone);
    /// <summary>
    /// The maxHints argument caps the number of hint ids that are returned.
    /// </summary>
    List<int> GetAvailableHints(int maxHints);
    void CollectHint(int hintId);
    bool HasHint(EndingTypes ending);
    bool IsTimeAttack();
    void SetTimeAttack(bool value = true);
    float GetCurrentTimePlaying();
    void AddTimePlaying(float time);
    void Reload(bool preventProgressionLoadedEvent = false);
    /// <summary>
    /// Resolves the ProgressionData summary for a given slot, and that summary can mark the slot as
    /// empty.
    /// </summary>
    IPromise<ProgressionData> GetProgressionData(int slot);
    List<HeroSkinTypes> GetAvailableSkins();
}
