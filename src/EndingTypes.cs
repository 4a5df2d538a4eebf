/*
 * Data shared by progression code: structs for time labels, inputs to a progress proportion and
 * per-slot summaries, enums naming milestones and endings, and the string keys that progression
 * values are stored under.
 */
using UnityEngine;

public struct TimeStrings
{
    public string noTimePassed;
    public string days;
    public string weeks;
    public string months;
    public string years;
}

public struct ProgressionProportionData
{
    public int unlockedEndings;
    public int maxEndings;
    public bool gotPrototype;
    public bool killCats;
}

public enum MilestoneTypes
{
    None = 0,
    KillJuan,
    KillDani,
    KillMiguel,
    KillJavi,
    KillAlberto,
    CannonUsed,
    KillAllCats,
    GotEarthGem,
    GotWindGem,
    GotWaterGem,
    GotFireGem,
    GotPrototype,
    PickSwordFromGuardCorpse,
    HundrethGateOpened
}

public static class ProgressionSaveKeys
{
    /// <summary>
    /// Each value is a plain string key, so changing one changes which stored entry any code that
    /// uses it reads or writes.
    /// </summary>
    public const string UNLOCKED_ENDINGS = "unlockedEndingsList";
    public const string UNLOCKED_MILESTONE = "unlockedMilestoneList";
    public const string ENDING_UNLOCKED_IN_LAST_RUN = "EndingUnlockedInLastRun";
    public const string LAST_HINT_INDEX = "LastHintIndex";
    public const string HINTS_COLLECTED = "HintsCollected";
    public const string TIME_ATTACK_FLAG = "TimeAttack";
    public const string TIME_PLAYING = "TimePlaying";

    public const string CURRENT_CAGE = "CurrentCage";
}

public struct ProgressionData
{
    public int slot;
    public bool empty;
    public string time;
    public float progressionProportion;
    public bool hasAllEndings;
    public string heroName;
}

/// <summary>
/// The endings. None is 0 and the endings count from 1 without gaps: values are localization keys
/// ("endings/{n}/...") and child indices, names are achievement ids. Null (-1) marks an unset
/// ending.
/// </summary>
public enum EndingTypes
{
    None = 0,
    CrushedByOwnStuff = 1,
    DestroyAllPots,
    FallIntoLava,
    FaultyCannonShot,
    HundredMinionsMassacre,
    KillAllFairies,
    OverhealByFairies,
    PrincessToDesertGate,
    Recursion,
    SacrificePrincess,
    StayAfk,
    StayInTheWater,
    TakeTheDayOff,
    TriggerTrollSpikes,
    UltimateEnding,
    WrongLever,
    /// <summary>
    /// The explicit 17 equals the implicit next value after WrongLever (16), so the values stay
    /// contiguous; inserting a member above this line shifts every later value.
    /// </summary>
    WrongLever2 = 17,
    /// <summary>
    /// Null is set to -1, below None and the 1 to 17 range, so it never matches a real ending.
    /// </summary>
    Null = -1
}
