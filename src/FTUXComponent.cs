/*
 * Sends its configured FTUX event at most once, through the base sender's deferral rules.
 */
using UnityEngine;

public class FTUXComponent : FTUXEventSender
{
    [SerializeField]
    FTUXEventTypes eventType;

    bool triggered = false;

    public void TriggerEvent()
    {
        if (!triggered)
        {
            SendEvent(eventType);
            triggered = true;
        }
    }
    
}
