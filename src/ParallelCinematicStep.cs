/*
 * Runs several child steps at once. Completion is decided by endStepCondition: all children done,
 * any child done, or done immediately. With safeEnd, a coroutine on the manager updates the
 * children each frame until every one of them is done and then ends them. This holds even after
 * the parent step has already completed. Without safeEnd, the manager's UpdateStep calls drive the
 * children. In both modes, children that are already done stop getting updates.
 */
using System.Collections;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class ParallelCinematicStep : CinematicStepBase
{
    [SerializeField, OnValueChanged("MakeSafeEnd", false)]
    private ParallelStepEndingCondition endStepCondition = ParallelStepEndingCondition.All;

    [SerializeField] private CinematicStepBase[] cinematicSteps = new CinematicStepBase[0];

    [PropertyTooltip("This field ensures the complete execution of all steps")]
    [SerializeField, EnableIf("IsAny")] private bool safeEnd;

    public override void AwakeStep(CinematicManager manager)
    {
        foreach (var cinematic in cinematicSteps)
        {
            cinematic.AwakeStep(manager);
        }
    }

    public override bool IsDone()
    {
        switch (endStepCondition)
        {
            case ParallelStepEndingCondition.All: return IsAllDone();
            case ParallelStepEndingCondition.Any: return IsAnyDone();
            // TriggerOnly reports done at once; the children are only started.
            case ParallelStepEndingCondition.TriggerOnly: return true;
            default: throw new System.Exception("End step condition is undefined");
        }
    }

    bool IsAllDone() => cinematicSteps.All(step => step.IsDone());
    bool IsAnyDone() => cinematicSteps.Any(step => step.IsDone());

    public override void RunStep(CinematicManager manager)
    {
        foreach (var cinematic in cinematicSteps)
        {
            // All children share the same start time, because they are stamped in the same frame.
            cinematic.startTime = Time.unscaledTime;
            cinematic.RunStep(manager);
        }
        
        if (safeEnd)
            manager.StartCoroutine(PlayParallelSteps(manager));

    }

    IEnumerator PlayParallelSteps(CinematicManager manager){

        // WaitUntil evaluates its predicate once per frame, so this updates the children each
        // frame. It also waits for all of them, even when the ending condition is Any or
        // TriggerOnly.
        yield return new WaitUntil(() => {
            UpdateSteps(manager);
            return IsAllDone() ;
        });
        
        // After every child is done, each of them gets EndStep.
        EndStep(manager);
    }

    public override void UpdateStep(CinematicManager manager)
    {
        // Skipped under safeEnd, so the coroutine remains the only thing updating the children and
        // none of them is updated twice per frame.
        if(!safeEnd)
            UpdateSteps(manager);
    }

    private void UpdateSteps(CinematicManager manager)
    {
        foreach (var cinematic in cinematicSteps)
        {
            if (!cinematic.IsDone())
            {
                cinematic.UpdateStep(manager);
            }
        }
    }

    /// <summary>
    /// Ends every child, including any that has not finished yet.
    /// </summary>
    public override void EndStep(CinematicManager manager)
    {
        foreach (var cinematic in cinematicSteps)
        {
            cinematic.EndStep(manager);
        }
    }
}
