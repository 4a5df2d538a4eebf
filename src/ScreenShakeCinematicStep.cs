/*
 * Starts a camera shake with a given preset and waits for the shake-complete event before the step
 * is done.
 */
using Atto;

public class ScreenShakeCinematicStep : CinematicStepBase
{
    public Com.LuisPedroFonseca.ProCamera2D.ShakePreset shakePreset;
    private bool shakeEnded;

    public override bool IsDone() => shakeEnded;

    public override void RunStep(CinematicManager manager)
    {
        var events = Core.Get<IEventService>();
        // Subscribes before triggering, so a completion event raised during or after the trigger
        // is still caught.
        events.Suscribe<E_CameraShakeComplete>(manager.gameObject, OnShakeEnded);
        events.Trigger(new E_CameraShake
        {
            shakePreset = shakePreset
        });
    }

    void OnShakeEnded(E_CameraShakeComplete e)
    {
        shakeEnded = true;
    }
}
