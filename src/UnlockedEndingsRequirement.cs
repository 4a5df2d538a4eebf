using System;

/// <summary>
/// Met when the count of endings unlocked in the current slot compares to amount as the comparator
/// says, e.g. MoreThanEquals 5 once five endings are unlocked.
/// </summary>
[Serializable]
public class UnlockedEndingsRequirement : ITriggerRequirement
{
    public ComparatorType comparator = ComparatorType.MoreThanEquals;
    public int amount;

    public bool CheckRequirement()
    {
        return ComparatorUtils.Compare(Atto.Core.Get<IProgressionService>().UnlockedEndingsCount, comparator, amount);
    }
}
