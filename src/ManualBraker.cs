using UnityEngine;

/// <summary>
/// Manually break the target with a method call.
/// </summary>
public class ManualBraker : Braker
{
    /// <summary>
    /// Triggers the breaking of the target.
    /// </summary>
    public void TriggerBrake() => OnDamage();

    /// <summary>
    /// Nothing extra happens after damage; breaking comes only from TriggerBrake.
    /// </summary>
    protected override void OnDamageApplied() {
    }
}
