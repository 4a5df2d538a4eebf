/*
 * Step that turns on the hero's automatic input and presses Left or Right each update until the
 * hero is within 0.1 units of the target, releasing the key when the step ends.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class WalkTowardsCinematicStep : CinematicStepBase {
    [HorizontalGroup(LabelWidth = 75)]
    public Transform target;
    [HorizontalGroup(LabelWidth = 75)]
    public float duration = 1f;
    Vector3 distance => target.position - Hero.instance.transform.position;
    bool targetReached => distance.magnitude < minThreeshold;
    const float minThreeshold = .1f;

    public override void RunStep(CinematicManager manager) {
        Hero.instance.EnableAutomaticInput();
    }

    public override void UpdateStep(CinematicManager manager) {
        var autoInputKey = AutomaticInputKey.None;
        // Only the x gap steers: a gap of 0.5 presses Right, -0.5 presses Left, 0.05 presses
        // nothing. targetReached also counts y, so the step waits for the full distance to drop
        // under 0.1.
        if (distance.x > minThreeshold) {
            autoInputKey = AutomaticInputKey.Right;
        }
        if (distance.x < -minThreeshold) {
            autoInputKey = AutomaticInputKey.Left;
        }
        if (targetReached) {
            autoInputKey = AutomaticInputKey.None;
        }

        Hero.instance.automaticInput.currentKey = autoInputKey;
    }

    public override void EndStep(CinematicManager manager) {
        Hero.instance.automaticInput.currentKey = AutomaticInputKey.None;
    }

    public override void DrawGizmo(Vector3 position) {
        Gizmos.DrawIcon(position + Vector3.up, "ProCamera2D/gizmo_icon_influence.png", false);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(position, target.position);
    }

    public override bool IsDone() {
        // Finishes only when the target is reached and at least duration seconds have elapsed, so
        // duration acts as a minimum.
        return targetReached && elapsedTime >= duration;
    }

    public override Vector3? GetPosition() {
        return null;
    }
}
