/// <summary>
/// Implements the analytics service without sending anything; both send methods just return false.
/// </summary>
public class DummyAnalyticsService : IAnalyticsService
{
    public bool SendEndingUnlockedEvent(AE_EndingUnlocked endingUnlocked)
    {
        return false;
    }

    public bool SendFTUXEvent(string id)
    {
        return false;
    }
}
