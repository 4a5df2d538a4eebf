/*
 * Sends custom Unity Analytics events for unlocked endings and first-time-user steps, logging each
 * event with its parameters and result. Parameter dictionaries are cached per event type and
 * refilled on each send, so a key set once stays until it is overwritten.
 */
using System.Collections.Generic;
using Atto.Services;
using UnityEngine.Analytics;
using Atto;

public class UnityAnalyticsService : IAnalyticsService
{
    private ILogService log;
    private const string EVENT_LOG_MESSAGE = "Analytics Event sent: {0}\nparameters: \n{1}\nresult: {2}";

    /// <summary>
    /// Reused across sends; each send overwrites the same keys, so the dictionary holds only the
    /// latest values.
    /// </summary>
    private readonly Dictionary<AnalyticsEvents, Dictionary<string, object>> analyticsParameters = new Dictionary<AnalyticsEvents, Dictionary<string, object>>();

    public UnityAnalyticsService()
    {
        log = Core.Log;
    }

    public bool SendEndingUnlockedEvent(AE_EndingUnlocked endingUnlocked)
    {
        var parameters = GetParameters(AnalyticsEvents.EndingUnlocked);

        parameters["ending_type"] = endingUnlocked.endingType.ToString();
        parameters["endings_unlocked"] = endingUnlocked.endingsUnlocked;
        parameters["items_obtained"] = endingUnlocked.itemsObtained;
        parameters["playing_time"] = endingUnlocked.playingTime;

        return SendEvent(AnalyticsEvents.EndingUnlocked, parameters);
    }

    public bool SendFTUXEvent(string id)
    {
        var parameters = GetParameters(AnalyticsEvents.FTUX);
        parameters["id"] = id;

        return SendEvent(AnalyticsEvents.FTUX, parameters);
    }

    private bool SendEvent(AnalyticsEvents analyticsEvent, Dictionary<string, object> parameters)
    {
        var result = Analytics.CustomEvent(analyticsEvent.ToString(), parameters);
        log.Debug(EVENT_LOG_MESSAGE, analyticsEvent, parameters.ToDebugString(), result);
        // Only AnalyticsResult.Ok counts as success; any other result is logged and returned as
        // false.
        return result == AnalyticsResult.Ok;
    }

    private Dictionary<string, object> GetParameters(AnalyticsEvents analyticsEvent)
    {
        // Creates the dictionary on first use for an event type.
        if (!analyticsParameters.ContainsKey(analyticsEvent))
        {
            analyticsParameters.Add(analyticsEvent, new Dictionary<string, object>());
        }

        return analyticsParameters[analyticsEvent];
    }
}
