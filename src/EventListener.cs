/*
 * Pairs a target object with a callback that takes a T value.
 */
using System;
using UnityEngine;

public class EventListener<T>
{
    public GameObject target;
    public Action<T> callback;
}
