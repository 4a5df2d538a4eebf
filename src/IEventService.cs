using System;
using UnityEngine;

/// <summary>
/// Untyped form of a subscription: the event type travels as messageType and the handler receives
/// the payload as object, so handlers must cast it.
/// </summary>
public delegate void SuscribeRequest(GameObject suscriberObject, Type messageType,Action<object> action);
public delegate void TriggerRequest(Type messageType, object eventData);

public interface IEventService
{
    event SuscribeRequest OnSuscribeRequest;
    event TriggerRequest OnTriggerRequest;

    /// <summary>
    /// Method used by listeners to suscribe to an event triggered from anywhere in the domain
    /// </summary>
    /// <typeparam name="T">Type of event</typeparam>
    /// <param name="suscriberObject">A reference to who suscribed to be sure an event was triggered</param>
    /// <param name="action">Method to be executed when the event is trigered</param>
    void Suscribe<T>(GameObject suscriberObject, Action<T> action);

    /// <summary>
    /// Trigger an event that has an empty message 
    /// (is like a 'using', you want to specify what event and you need a class, but you don't want the class to have anything in it so use this)
    /// </summary>
    /// <typeparam name="T">Type of event</typeparam>
    void Trigger<T>() where T : new();

    /// <summary>
    /// Trigger an event suscribers
    /// </summary>
    /// <typeparam name="T">Type of event</typeparam>
    /// <param name="eventData">Data to be dispatched</param>
    void Trigger<T>(T eventData);

    /// <summary>
    /// Q must have a public parameterless constructor, the same constraint the empty-message
    /// Trigger overload puts on T.
    /// </summary>
    void Chain<T, Q>(GameObject suscriberObject, Func<T, Q> Converter) where Q:new();

}
