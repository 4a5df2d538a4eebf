/*
 * Drives the hero through automatic input for a fixed time. Starting the step switches the hero to
 * automatic input with the chosen key, and ending it resets the key to None. The step counts as
 * done once elapsedTime reaches duration.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[Serializable]
public class InputCinematicStep : CinematicStepBase
{
    [HorizontalGroup]
    public AutomaticInputKey stepKey;
    [HorizontalGroup]
    public float duration = 1;
    public override string ToString() => $"Input Step: Do {stepKey}";

    /// <summary>
    /// Only sets the key, with no timer of its own. Completion relies on the base class advancing
    /// elapsedTime.
    /// </summary>
    public override void RunStep(CinematicManager manager)
    {
        Hero.instance.EnableAutomaticInput();
        Hero.instance.automaticInput.currentKey = stepKey;
    }
    public override void EndStep(CinematicManager manager)
    {
        Hero.instance.automaticInput.currentKey = AutomaticInputKey.None;
    }
    public override void DrawGizmo(Vector3 position)
    {
        Gizmos.DrawIcon(position + Vector3.up, "ProCamera2D/gizmo_icon_influence.png", false);
    }

    /// <summary>
    /// Returns null so the step reports no world position. Its gizmo is still drawn one unit above
    /// whatever position the caller passes in.
    /// </summary>
    public override Vector3? GetPosition() => null;
    public override bool IsDone() => elapsedTime >= duration;
}
