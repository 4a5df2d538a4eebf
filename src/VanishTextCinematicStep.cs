/*
 * Step that raises E_VanishNarration through the event service and reports done at once.
 */
using Atto;
using DG.Tweening;
using UnityEngine;


public class VanishTextCinematicStep : CinematicStepBase
{
    public override bool IsDone() {
        return true;
    }

    public override void RunStep(CinematicManager manager) {
        Core.Get<IEventService>().Trigger<E_VanishNarration>();
    }
}
