/*
 * Contract for a single boolean requirement check.
 */
using UnityEngine;

public interface ITriggerRequirement
{
    bool CheckRequirement();
}
