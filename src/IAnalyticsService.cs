/// <summary>
/// Contract for sending ending-unlock and FTUX events, with each call reporting its outcome as a
/// bool.
/// </summary>
public interface IAnalyticsService
{
    bool SendEndingUnlockedEvent(AE_EndingUnlocked endingUnlocked);
    bool SendFTUXEvent(string id);
}
