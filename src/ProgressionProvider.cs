/*
 * Tracks a save slot's progression and caches it in memory: unlocked endings, milestones,
 * collected hints, the last run's ending, time-attack state, play time and current cage. Each
 * change is written through ISaveSlotService to the current slot. Ending definitions are loaded
 * once from prefabs under Resources and ordered by priority. An ending's number is its 1-based
 * position in that order, which the hint logic uses. Reload reads every cache back from the slot
 * current at that moment. TotalDaysPassed is the sum of amountOfDaysPassed over unlocked endings,
 * kept in step by UnlockEnding and LockEnding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;

public class ProgressionProvider : IProgressionService
{
    private static readonly string EndingPrefabsPath = "Endings/Prefabs";
    /// <summary>
    /// Returned for EndingTypes.None instead of searching the cache.
    /// </summary>
    private static readonly EndingData NoneEndingData = new EndingData { endingType = EndingTypes.None };
        

    private ISaveSlotService saveService;
    private IAchievementService achievements;
    private List<EndingTypes> unlockedEndingsCache;
    private List<MilestoneTypes> unlockedMilestonesCache;
    private List<int> hintsCollected;
    private EndingData endingUnlockedInlastRun;
    private int lastHintIndex;
    private bool isTimeAttack;
    private float timePlaying;
    private int currentJail;

    public event Action onProgressionLoaded;
    public event Action<EndingData> onEndingUnlocked;
        
    public int TotalDaysPassed { get; private set; }

    public EndingData EndingUnlockedInLastRun
    {
        get => endingUnlockedInlastRun;
        set
        {
            // Stored as the enum's int value; Reload casts it back and looks the data up again.
            saveService.Save(saveService.CurrentSlot, "EndingUnlockedInLastRun", (int)value.endingType);
            endingUnlockedInlastRun = value;
        }
    }

    public List<EndingTypes> UnlockedEndings => unlockedEndingsCache;

    public int UnlockedEndingsCount => unlockedEndingsCache.Count;

    public int EndingsEnabled { get; private set; }

    public float EndingsUnlockedProportion => ProgressionUtils.GetEndingsUnlockedProportion(UnlockedEndingsCount, EndingsEnabled);

    /// <summary>
    /// Adds a milestone share, for the prototype and all-cats milestones, to the endings share.
    /// </summary>
    public float GameProgressionProportion => EndingsUnlockedProportion + ProgressionUtils.GetMilestoneProportion(IsMilestoneUnlocked(MilestoneTypes.GotPrototype),
                                                  IsMilestoneUnlocked(MilestoneTypes.KillAllCats));

    public float GameProgressionPercentaje => GameProgressionProportion * 100;

    public bool AllEndingsUnlocked => UnlockedEndingsCount == EndingsEnabled;

    public int CurrentJail
    {
        get => currentJail;
        set => SaveCurrentJail(value);
    }

    private readonly List<EndingData> endingsCache = new List<EndingData>();

    public ProgressionProvider() : this(Atto.Core.Get<ISaveSlotService>()) { }

    public ProgressionProvider(ISaveSlotService saveService)
    {
        this.saveService = saveService;
        achievements = Atto.Core.Get<IAchievementService>();
        
        // The endings cache must be filled before Reload, whose callback looks up each unlocked
        // ending's days.
        InitializeEndingsCache();
        CountEndingsEnabled();

        Reload(false);
    }

    private void InitializeEndingsCache()
    {
        endingsCache.AddRange(Resources.LoadAll<EndingBehaviour>(EndingPrefabsPath).Select(eb => eb.endingData).OrderBy(ending => ending.priority));
    }

    private void CountEndingsEnabled()
    {
        // Only enabled endings count, and this is the total the unlocked count is measured
        // against.
        EndingsEnabled = endingsCache.Count(ending => ending.enabled);
    }

    public List<EndingData> GetAllEndings() => endingsCache;

    public bool IsEndingUnlocked(EndingTypes ending)
    {
        return unlockedEndingsCache.Contains(ending);
    }

    public bool HasHint(EndingTypes ending)
    {
        var endingIndex = GetEndingNumber(ending);
        // With lastHintIndex 3, endings numbered 1 to 3 have a hint.
        return endingIndex <= lastHintIndex;
    }

    public void UnlockEnding(EndingTypes ending)
    {
        // Recorded as the last run's ending every time. Adding days, saving the list and raising
        // onEndingUnlocked happen only on the first unlock.
        EndingUnlockedInLastRun = GetEndingData(ending);
        if (!IsEndingUnlocked(ending))
        {
            TotalDaysPassed += GetEndingData(ending).amountOfDaysPassed;
            unlockedEndingsCache.Add(ending);
            saveService.Save(saveService.CurrentSlot, "unlockedEndingsList", unlockedEndingsCache);
            onEndingUnlocked?.Invoke(GetEndingData(ending));
        }
    }

    public void LockEnding(EndingTypes ending)
    {
        if (unlockedEndingsCache.Contains(ending))
        {
            TotalDaysPassed -= GetEndingData(ending).amountOfDaysPassed;
            unlockedEndingsCache.Remove(ending);
            saveService.Save(saveService.CurrentSlot, "unlockedEndingsList", unlockedEndingsCache);
        }
    }

    public EndingData GetEndingData(EndingTypes ending)
    {
        if (ending == EndingTypes.None)
            return NoneEndingData;

        return endingsCache.Find(endingData => endingData.endingType == ending);
    }

    public int GetEndingNumber(EndingTypes ending)
    {
        if (ending == EndingTypes.None)
            throw new ArgumentException("Give an ending different from 'None'");

        // FindIndex gives -1 for an ending not in the cache, so that ending gets 0.
        return endingsCache.FindIndex(endingData => endingData.endingType == ending) + 1;
    }

    public bool IsMilestoneUnlocked(MilestoneTypes milestone)
    {
        return unlockedMilestonesCache.Contains(milestone);
    }

    public void UnlockMilestone(MilestoneTypes milestone)
    {
        // None is never recorded.
        if (!IsMilestoneUnlocked(milestone) && milestone != MilestoneTypes.None)
        {
            unlockedMilestonesCache.Add(milestone);
            saveService.Save(saveService.CurrentSlot, "unlockedMilestoneList", unlockedMilestonesCache);
            Atto.Core.Get<IEventService>().Trigger(new E_MilestoneAchieved {milestone = milestone});
        }
    }

    /// <summary>
    /// Returns the ids from 0 to maxHints - 1 not yet collected; with maxHints 4 and {1, 3}
    /// collected, it gives [0, 2].
    /// </summary>
    public List<int> GetAvailableHints(int maxHints)
    {
        var availableHints = new List<int>();
        for (var i = 0; i < maxHints; i++)
        {
            if (!hintsCollected.Contains(i))
                availableHints.Add(i);
        }
        return availableHints;
    }

    public void CollectHint(int hintId)
    {
        if (!hintsCollected.Contains(hintId))
        {
            hintsCollected.Add(hintId);
            saveService.Save(saveService.CurrentSlot, "HintsCollected", hintsCollected);
            SetLastHintIndex();
        }
    }

    public bool IsTimeAttack()
    {
        return isTimeAttack;
    }

    public void SetTimeAttack(bool value = true)
    {
        isTimeAttack = value;
        saveService.Save(saveService.CurrentSlot, "TimeAttack", value);
    }

    public float GetCurrentTimePlaying()
    {
        return timePlaying;
    }

    public void AddTimePlaying(float time)
    {
        timePlaying += time;
        saveService.Save(saveService.CurrentSlot, "TimePlaying", timePlaying);
    }

    private void SaveCurrentJail(int id)
    {
        currentJail = id;
        // Uses the overload without a slot, which also writes to the current slot.
        saveService.Save("CurrentCage", id);
    }

    /// <summary>
    /// Moves the hint pointer past already-unlocked endings to the first locked one after it. With
    /// 5 endings, lastHintIndex 1, and endings 2 and 3 unlocked, the loop visits 2, 3 and 4 and
    /// stores 4. If all later endings are unlocked, it stops at the last one, 5.
    /// </summary>
    private void SetLastHintIndex()
    {
        var index = lastHintIndex + 1;
        // Once lastHintIndex is at the final ending there is no further ending to point at.
        if (index > endingsCache.Count)
            return;
        var ending = GetEndingByNumber(index).endingType;
        while (IsEndingUnlocked(ending) && index < endingsCache.Count)
        {
            index++;
            ending = GetEndingByNumber(index).endingType;
        }

        if (index <= endingsCache.Count)
        {
            lastHintIndex = index;
            saveService.Save(saveService.CurrentSlot, "LastHintIndex", lastHintIndex);
        }
    }

    private EndingData GetEndingByNumber(int i)
    {
        // Ending numbers are 1-based, the list is 0-based.
        return endingsCache[i - 1];
    }
    
    public void Reload(bool preventProgressionLoadedEvent = false) 
    {
        // Each load falls back to an empty list, 0, false or -1 when the slot has no entry, and
        // the caches are assigned only in the Done callbacks.
        saveService.Load(saveService.CurrentSlot, "unlockedEndingsList", new List<EndingTypes>())
            .Done(result =>
            {
                unlockedEndingsCache = result;
                // Recomputed from scratch so it matches the loaded list.
                TotalDaysPassed = unlockedEndingsCache.Select(ending => GetEndingData(ending).amountOfDaysPassed).Sum();
                if (Application.isPlaying)
                    achievements.SynchronizeEndingAchievements(result);
            });

		saveService.Load(saveService.CurrentSlot, "EndingUnlockedInLastRun", 0)
            .Done(result => { endingUnlockedInlastRun = GetEndingData((EndingTypes) result); });

        saveService.Load(saveService.CurrentSlot, "HintsCollected", new List<int>()).Done(result => { hintsCollected = result; });
        saveService.Load(saveService.CurrentSlot, "LastHintIndex", 0).Done(result => { lastHintIndex = result; });
        saveService.Load(saveService.CurrentSlot, "unlockedMilestoneList", new List<MilestoneTypes>()).Done(unlockedMilestones => { unlockedMilestonesCache = unlockedMilestones; });
        saveService.Load(saveService.CurrentSlot, "TimeAttack", false).Done(result =>
        {
            isTimeAttack = result;
            // TimePlaying is read only in time-attack mode; otherwise play time is reset to 0.
            if(result)
                saveService.Load(saveService.CurrentSlot, "TimePlaying", 0f).Done(time => { timePlaying = time; });
            else
                timePlaying = 0f;
        });

        saveService.Load("CurrentCage", -1).Done(id => { currentJail = id; });

        // The event is raised right after the loads are requested, so its listeners see loaded
        // values only when those loads resolve synchronously.
        if (!preventProgressionLoadedEvent)
            onProgressionLoaded?.Invoke();
    }

    public List<HeroSkinTypes> GetAvailableSkins()
    {
        var ret = new List<HeroSkinTypes>();
        // Normal is always moved to the front, even with no endings unlocked; endings giving skins
        // [A, Normal, A] yield [Normal, A].
        ret.AddRange(UnlockedEndings.Select(ending => GetEndingData(ending).skinToChange).Distinct().ToList());
        ret.Remove(HeroSkinTypes.Normal);
        ret.Insert(0, HeroSkinTypes.Normal);
        return ret;
    }

    public IPromise<ProgressionData> GetProgressionData(int slot)
    {
        // Delegates to ProgressionDataGenerator for the given slot, passing the enabled-endings
        // total.
        return new ProgressionDataGenerator(slot, EndingsEnabled).Get();
    }
}
