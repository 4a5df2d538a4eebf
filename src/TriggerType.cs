using UnityEngine;

/// <summary>
/// EnterAndExit is member 0, so it is the default for an unset field.
/// </summary>
public enum TriggerType
{
    EnterAndExit,
    Stay
}
