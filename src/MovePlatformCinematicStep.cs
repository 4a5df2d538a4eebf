/*
 * Activates a platform and keeps the cinematic waiting for a set fraction of that platform's
 * deploy time, while the platform goes on moving.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class MovePlatformCinematicStep : CinematicStepBase {

    [SerializeField] private Platform platform;
    [DisableIf("triggerOnly")]
    [SerializeField, Range(0, 1)]
    private float timePortionToCompleteStep;

    private float calculatedTime;

    public override bool IsDone() => elapsedTime > calculatedTime;
    public override void AwakeStep(CinematicManager manager)
    {
        // For example, deployTime 2 and timePortionToCompleteStep 0.5 give 1 s. A portion of 0
        // ends the step as soon as elapsed time is above zero.
        calculatedTime = platform.deployTime * timePortionToCompleteStep;
    }

    public override void RunStep(CinematicManager manager)
    {
        platform.Activate();
    }
}
