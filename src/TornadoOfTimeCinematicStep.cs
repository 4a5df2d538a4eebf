/*
 * Step that hides the hero and raises E_ActivateTornado at its position; it completes only when
 * tornadoOnPointAction runs, which shows the hero again and raises E_DeactivateCurrentPedestal.
 */
using Atto;
using UnityEngine;

public class TornadoOfTimeCinematicStep : CinematicStepBase {
    bool completed; 
    public override bool IsDone() {
        return completed;
    }

    public override void RunStep(CinematicManager manager) {
        var events = Atto.Core.Get<IEventService>();

        Hero.instance.Visible = false;
        events.Trigger<E_ActivateTornado>(new E_ActivateTornado {
            point= Hero.instance.transform.position,
            tornadoOnPointAction =  () =>{
                Hero.instance.Visible = true;
                events.Trigger<E_DeactivateCurrentPedestal>();
                completed = true;
            }
        });
    }
}
