/*
 * Shows the awakening narration that opens a run. It builds a header from the total in-game days
 * passed and takes the body text from the session. It then waits for the narration-finished event,
 * which it subscribes to on the manager's object. Skipping stops the narration.
 */
using Atto;
using I2.Loc;
using UnityEngine;

public class LonkAwakenCinematicStep : CinematicStepBase
{
    [SerializeField]
    private LocalizedString timePassedKey;

    [SerializeField]
    private LocalizedString pressAnyKey;

    private bool NarrationFinished;
    protected IEventService events;

    public override void RunStep(CinematicManager manager)
    {
        events = Core.Get<IEventService>();
        events.Suscribe<E_NarrationFinished>(manager.gameObject, OnNarrationFinished);

        var session = Core.Get<ISessionService>();
        var progression = Core.Get<IProgressionService>();

        var daysPassed = progression.TotalDaysPassed;
        // Years are counted from 1, so a result of 0 from ToYears is shown as year 1.
        var passedYears = InsideGameTime.ToYears(daysPassed) + 1;

        // The header uses the localized timePassedKey as a format string: {0} is the year and {1}
        // is the day. The day is Mathf.Repeat(daysPassed, 359) + 1; for example, 400 days gives 41
        // + 1 = day 42.
        events.Trigger(new E_Narrate
        {
            behaviour = NarrationBehaviour.WithEvents,
            header = string.Format(timePassedKey, passedYears, Mathf.Repeat(daysPassed, 359) + 1),
            text = session.GetCinematicText(),
            narrationInteraction = new SimplePlayerInteraction(new NarrationInteractionData
            {
                prefix = "[",
                suffix = "]",
                textKey = pressAnyKey
            }),
            interactionVisible = session.IsInitialTextReaded(progression.EndingUnlockedInLastRun.endingType),
            hideMapZone = false,
        });
    }

    public override bool IsDone() => NarrationFinished;

    public override void EndStep(CinematicManager manager)
    {
        if (manager.Skipped)
        {
            // Narration is stopped only on skip. On a normal end the narration has already
            // finished, because that is what IsDone waits for.
            events.Trigger<E_StopNarration>();
        }
    }

    void OnNarrationFinished(E_NarrationFinished e)
    {
        NarrationFinished = true;
    }
}
