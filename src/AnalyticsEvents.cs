/// <summary>
/// Member names are sent as the analytics event names.
/// </summary>
public enum AnalyticsEvents
{
    EndingUnlocked,
    FTUX
}
