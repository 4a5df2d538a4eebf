/*
 * Wraps another cinematic step behind trigger requirements that are checked in AwakeStep. When
 * they fail, every later lifecycle call becomes a no-op and the step counts as done. Otherwise
 * each call is forwarded to the wrapped step.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[SerializeField]
public class ConditionalCinematicStep : CinematicStepBase
{
    public ITriggerRequirement[] requirements;
    public CinematicStepBase cinematicStep;

    private bool passToNextStep = false;

    public override bool IsDone()
    {
        // A skipped step finishes at once; otherwise it finishes when the wrapped step does,
        // trigger-only included.
        return cinematicStep.CheckIsDone() || passToNextStep;
    }

    public override void AwakeStep(CinematicManager manager)
    {
        // The result is fixed here, so requirements that change later in the cinematic do not
        // affect it.
        passToNextStep = !TriggerRequirementUtils.AllRestrictionsSatisfied(requirements);
        if(passToNextStep)
            return;

        cinematicStep.AwakeStep(manager);
    }

    public override void RunStep(CinematicManager manager)
    {
        if (passToNextStep)
            return;

        // Stamps the wrapped step's startTime with the current unscaled time right before running
        // it.
        cinematicStep.startTime = Time.unscaledTime;
        cinematicStep.RunStep(manager);
    }

    public override void UpdateStep(CinematicManager manager)
    {
        if (passToNextStep)
            return;

        cinematicStep.UpdateStep(manager);
    }

    public override void EndStep(CinematicManager manager)
    {
        if (passToNextStep)
            return;

        cinematicStep.EndStep(manager);
    }

    public override void DrawGizmo(Vector3 position)
    {
        cinematicStep.DrawGizmo(position);
    }

    public override Vector3? GetPosition()
    {
        return cinematicStep.GetPosition();
    }
}
