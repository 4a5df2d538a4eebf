using Atto;

public class ShowInteractionCinematicStep : CinematicStepBase
{
    /// <summary>
    /// Fires the event and moves on at once.
    /// </summary>
    public override bool IsDone() => true;

    public override void RunStep(CinematicManager manager)
    {
        var events = Core.Get<IEventService>();
        events.Trigger<E_ShowInteraction>();
    }
}
