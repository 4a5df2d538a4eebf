/*
 * Forwards the ending unlock condition to inspector-assigned listeners through a serializable bool
 * UnityEvent subclass.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityBoolEvent : UnityEvent<bool> { }

public class EventOnEndingUnlock : OnEndingUnlock {

    [SerializeField]
    private UnityBoolEvent onEndingUnlocked;

    protected override void OnUnlockedCondition(bool active)
    {
        onEndingUnlocked.Invoke(active);
    }
}
