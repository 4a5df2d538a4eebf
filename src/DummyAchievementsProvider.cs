/// <summary>
/// Implements the achievements service with two methods that accept their arguments and do nothing.
/// </summary>
public class DummyAchievementsProvider : IAchievementService
{
    public void SynchronizeEndingAchievements(System.Collections.Generic.List<EndingTypes> unlockedEndings)
    {
    }

    public void UnlockAchievement(EndingTypes type)
    {
    }
}
