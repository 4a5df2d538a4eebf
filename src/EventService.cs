using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The event bus. Handlers are kept per event type (the T they were given, so an event sent as
/// null still reaches them) and each lives as long as the GameObject it was subscribed with.
/// </summary>
public class EventService : IEventService
{
    private readonly Dictionary<Type, List<EventListener<object>>> listeners = new Dictionary<Type, List<EventListener<object>>>();

    public event SuscribeRequest OnSuscribeRequest;
    public event TriggerRequest OnTriggerRequest;

    public void Suscribe<T>(GameObject suscriberObject, Action<T> action)
    {
        Action<object> callback = data => action(data == null ? default : (T)data);
        if (!listeners.TryGetValue(typeof(T), out var list))
            listeners[typeof(T)] = list = new List<EventListener<object>>();
        list.Add(new EventListener<object> { target = suscriberObject, callback = callback });
        OnSuscribeRequest?.Invoke(suscriberObject, typeof(T), callback);
    }

    public void Trigger<T>() where T : new() => Trigger(new T());

    public void Trigger<T>(T eventData)
    {
        OnTriggerRequest?.Invoke(typeof(T), eventData);
        if (!listeners.TryGetValue(typeof(T), out var list))
            return;

        list.RemoveAll(IsDead);
        // A copy, so handlers may subscribe or destroy objects while the event is delivered.
        foreach (var listener in list.ToArray())
        {
            if (!IsDead(listener))
                listener.callback(eventData);
        }
    }

    /// <summary>
    /// Each T reaching the subscriber is converted and sent on as a Q; a null result sends a new Q.
    /// </summary>
    public void Chain<T, Q>(GameObject suscriberObject, Func<T, Q> Converter) where Q : new()
    {
        Suscribe<T>(suscriberObject, data =>
        {
            var converted = Converter(data);
            Trigger(converted == null ? new Q() : converted);
        });
    }

    /// <summary>
    /// A handler given no GameObject lives on; one whose GameObject was destroyed is dropped.
    /// </summary>
    private static bool IsDead(EventListener<object> listener) => !ReferenceEquals(listener.target, null) && listener.target == null;
}
