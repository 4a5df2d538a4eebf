/*
 * Undefined plus three completion rules: All, Any and TriggerOnly.
 */
using UnityEngine;

public enum ParallelStepEndingCondition
{
    Undefined,
    All,
    Any,
    TriggerOnly
}
