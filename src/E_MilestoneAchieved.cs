/// <summary>
/// Event data naming the milestone that was just achieved.
/// </summary>
public class E_MilestoneAchieved
{
    public MilestoneTypes milestone;
}
