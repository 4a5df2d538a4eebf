using UnityEngine;

/// <summary>
/// Progression as a proportion: the share of enabled endings unlocked (0 to 1), plus a bonus for
/// each of the two secret milestones, so a complete game reads above 100%.
/// </summary>
public static class ProgressionUtils
{
    public const float MilestoneBonus = 0.05f;

    public static float GetEndingsUnlockedProportion(int unlocked, int enabled)
    {
        if (enabled <= 0)
            return 0;
        return Mathf.Clamp01((float)unlocked / enabled);
    }

    public static float GetMilestoneProportion(bool gotPrototype, bool killAllCats)
    {
        return (gotPrototype ? MilestoneBonus : 0) + (killAllCats ? MilestoneBonus : 0);
    }

    public static float GetProgressionProportion(ProgressionProportionData data)
    {
        return GetEndingsUnlockedProportion(data.unlockedEndings, data.maxEndings) + GetMilestoneProportion(data.gotPrototype, data.killCats);
    }
}
