/*
 * Runs a list of child cinematic steps one after another inside a single step. The same manager is
 * passed to every child. Starting resets the index and runs the first child. Each update forwards
 * to the current child and moves on once that child is done or the cinematic has been skipped. An
 * empty list marks the step done at once.
 */
using System;
using UnityEngine;

public class IterativeCinematicStep : CinematicStepBase
{
    [SerializeField]
    private CinematicStepBase[] cinematicSteps = Array.Empty<CinematicStepBase>();
    private bool done;
    private int currentIndex;
    private CinematicStepBase currentCinematic;

    /// <summary>
    /// Children are awakened up front, even though they run later one at a time.
    /// </summary>
    public override void AwakeStep(CinematicManager manager)
    {
        foreach (var cinematic in cinematicSteps)
        {
            cinematic.AwakeStep(manager);
        }
    }

    public override bool IsDone() => done;

    public override void RunStep(CinematicManager manager)
    {
        // Starts at -1 because IterateStep increments before indexing, so the first call runs
        // child 0.
        currentIndex = -1;
        IterateStep(manager);
    }

    private void IterateStep(CinematicManager manager)
    {
        currentIndex++;
        if (currentIndex >= cinematicSteps.Length)
        {
            done = true;
            return;
        }

        currentCinematic = cinematicSteps[currentIndex];
        // Each child's startTime is stamped with unscaled time as it begins, so its elapsed time
        // counts from its own start rather than from this step's start.
        currentCinematic.startTime = Time.unscaledTime;
        currentCinematic.RunStep(manager);
    }

    public override void UpdateStep(CinematicManager manager)
    {
        currentCinematic.UpdateStep(manager);
        // When skipped, the current child is ended and the next one started on every update,
        // whatever the child's own state.
        if (currentCinematic.IsDone() || manager.Skipped)
        {
            currentCinematic.EndStep(manager);
            IterateStep(manager);
        }
    }

    public override void EndStep(CinematicManager manager)
    {
        if (manager.Skipped)
        {
            // Because Skipped stays true, each pass ends the current child and starts the next.
            // All remaining children therefore get RunStep, one UpdateStep and EndStep within this
            // single call, until the index passes the end.
            while (!done)
            {
                UpdateStep(manager);
            }
        }
    }
}
