/*
 * Step that raises E_WaitingInput, then stays unfinished until a key press or touch is detected.
 */
using Atto;
using UnityEngine;

public class WaitInputCinematicStep : CinematicStepBase {
    public override bool IsDone() {
        return Input.anyKeyDown || Input.touchCount > 0;
    }

    public override void RunStep(CinematicManager manager) {
        Core.Get<IEventService>().Trigger<E_WaitingInput>();
    }
}
