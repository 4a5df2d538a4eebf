/*
 * Raises the configured event on every TriggerEvent call, or only on the first call when
 * triggerOnce is set.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class EventServiceTriggerer : SerializedMonoBehaviour {

    [DoNotDrawAsReference]
    public IEventWraper eventToTrigger;
    [SerializeField]
    private bool triggerOnce;

    private bool triggered;

    public void TriggerEvent()
    {
        if (!triggerOnce || !triggered)
        {
            eventToTrigger.TriggerEvent();
            triggered = true;
        }
    }
}
