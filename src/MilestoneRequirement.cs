using System;

/// <summary>
/// Met when every one of the milestones is unlocked in the current slot, e.g. the four gems before
/// the Super Lonk transformation.
/// </summary>
[Serializable]
public class MilestoneRequirement : ITriggerRequirement
{
    public MilestoneTypes[] milestones = new MilestoneTypes[0];

    public bool CheckRequirement()
    {
        var progression = Atto.Core.Get<IProgressionService>();
        return Array.TrueForAll(milestones, progression.IsMilestoneUnlocked);
    }
}
