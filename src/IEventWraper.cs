using System;
using UnityEngine;

/// <summary>
/// Non-generic counterpart of the event service: handlers take no arguments, so no event data
/// reaches subscribers through this interface.
/// </summary>
public interface IEventWraper
{
    /// <summary>
    /// Trigger the associated event
    /// </summary>
    void TriggerEvent();

    /// <summary>
    /// Suscribe to the associated event
    /// </summary>
    /// <param name="gameObject">The GameObject that suscribe to the event</param>
    /// <param name="action">The method/action to do when the event is trigered</param>
    void Suscribe(GameObject gameObject, Action method);
}
