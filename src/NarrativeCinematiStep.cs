/*
 * Narrates a fixed text through the event service and waits for the narration-finished event
 * before the step is done. Skipping stops the narration.
 */
using Atto;
using I2.Loc;
using UnityEngine;

public class NarrativeCinematiStep : CinematicStepBase
{
    [SerializeField, TextArea]
    private string text;
    private bool NarrationFinished;
    protected IEventService events;

    public override void RunStep(CinematicManager manager)
    {
        events = Core.Get<IEventService>();
        // The subscription is owned by the manager's object and must be made before Trigger, so a
        // finish event raised later is caught.
        events.Suscribe<E_NarrationFinished>(manager.gameObject, OnNarrationFinished);
        
        events.Trigger(new E_Narrate
        {
            text = text
        });
    }

    public override bool IsDone() => NarrationFinished;

    public override void EndStep(CinematicManager manager)
    {
        if (manager.Skipped)
        {
            events.Trigger<E_StopNarration>();
        }
    }

    void OnNarrationFinished(E_NarrationFinished e)
    {
        NarrationFinished = true;
    }

}
