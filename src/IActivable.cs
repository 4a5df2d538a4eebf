/*
 * Contract for activating against a GameObject, given a predicate that decides deactivation.
 */
using System;
using UnityEngine;

public interface IActivable
{
    void Activate(GameObject gameObject, Func<bool> deactivateCondition);
}
