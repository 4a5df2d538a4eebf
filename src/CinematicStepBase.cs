/*
 * Base for one cinematic step: CinematicManager calls AwakeStep at its Start, then RunStep,
 * UpdateStep each frame until CheckIsDone holds, and EndStep.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class CinematicStepBase
{
    [HideInInspector]
    public float startTime = -100;
    public bool triggerOnly;
    public float elapsedTime => Time.unscaledTime - startTime;
    public abstract bool IsDone();

    public bool CheckIsDone()
    {
        // A triggerOnly step counts as done on its first check, so the manager runs it and moves
        // on without waiting for IsDone.
        return triggerOnly || IsDone();
    }

    public virtual void DrawGizmo(Vector3 position)
    {

    }
    public virtual Vector3? GetPosition()
    {
        return null;
    }
    public virtual void AwakeStep(CinematicManager manager)
    {

    }
    public virtual void RunStep(CinematicManager manager)
    {

    }
    public virtual void UpdateStep(CinematicManager manager)
    {
    }
    public virtual void EndStep(CinematicManager manager)
    {

    }
}
