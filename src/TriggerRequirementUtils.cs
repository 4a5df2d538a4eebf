/// <summary>
/// Checks a set of trigger requirements, as AlterWithRestrictions does.
/// </summary>
public static class TriggerRequirementUtils
{
    /// <summary>
    /// Stops at the first failing requirement; a null or empty set counts as satisfied.
    /// </summary>
    public static bool AllRestrictionsSatisfied(ITriggerRequirement[] requirements)
    {
        if (requirements == null)
            return true;

        foreach (var requirement in requirements)
        {
            if (!requirement.CheckRequirement())
                return false;
        }
        return true;
    }
}
