/*
 * Triggers the narration options on the launcher, if one is assigned, and finishes immediately
 * without waiting for a choice.
 */
using System;
using UnityEngine;

[Serializable]
public class NarrationOptionsCinematicStep : CinematicStepBase
{

    [SerializeField] private NarrationOptionLauncher launcher;

    public override bool IsDone() => true;

    public override void RunStep(CinematicManager manager)
    {
        launcher?.TriggerOptions();
    }
}
