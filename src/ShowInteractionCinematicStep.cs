/*
 * Raises the show-interaction event and finishes in the same call.
 */
using Atto;

public class ShowInteractionCinematicStep : CinematicStepBase
{
    public override bool IsDone() => true;

    public override void RunStep(CinematicManager manager)
    {
        Core.Get<IEventService>().Trigger<E_ShowInteraction>();
    }
}
