/*
 * Wraps one event type for inspector use. Suscribe registers a callback for T that ignores the
 * payload, and TriggerEvent sends the same stored instance every time. The concrete subclasses fix
 * T so that each one can be serialized.
 */
using System;
using Atto;
using UnityEngine;

[Serializable]
public abstract class SimpleEventContainer<T> : IEventWraper where T : new()
{

    public T eventInstance = new T();

    public Type GetEventType()
    {
        return eventInstance.GetType();
    }

    public void Suscribe(GameObject gameObject, Action method)
    {
        Core.Get<IEventService>().Suscribe<T>(gameObject , (e) => method());
    }

    public void TriggerEvent()
    {
        Core.Get<IEventService>().Trigger(eventInstance);
    }

}

[Serializable]
public class LoweredBridgeEvent : SimpleEventContainer<E_LoweredBridge>
{
}

[Serializable]
public class ScreenShakeEvent : SimpleEventContainer<E_CameraShake>
{
}
