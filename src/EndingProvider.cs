/// <summary>
/// Ends a run and moves the game to the endings scene. FinalizeRun raises an FTUX EndingReached
/// event. It sends an analytics event only if the ending is still locked, and that check runs
/// before progression.UnlockEnding, so the reported count is the current count plus one. It then
/// records the unlock and calls LoadEnding. LoadEnding tells the session whether the ending counts
/// as unlocked: that is when it is skippable and the current scene is "5.Gameplay". It copies the
/// slot's text speed into the configuration's timeScale, exposes the configuration through
/// CinematicConfiguration, and then loads the scene either directly or from a camera transition's
/// exit callback.
/// </summary>
public class EndingProvider : IEndingService
{
    private const string ENDINGS_SCENE = "Endings";

    public EndingCinematicConfiguration CinematicConfiguration { get; private set; }

    private IEventService events;
    private IProgressionService progression;
    private IAnalyticsService analytics;
    private ISceneService sceneService;
    private ISessionService session;
    private ISlotOptionsService slotOptions;

    public EndingProvider(ISlotOptionsService slotOptions)
    {
        session = Atto.Core.Get<ISessionService>();
        events = Atto.Core.Get<IEventService>();
        progression = Atto.Core.Get<IProgressionService>();
        analytics = Atto.Core.Get<IAnalyticsService>();
        sceneService = Atto.Core.Get<ISceneService>();
        this.slotOptions = slotOptions;
    }

    public void FinalizeRun(float runTime, EndingCinematicConfiguration configuration, bool useTransition = true)
    {
        EndingTypes ending = configuration.ending;

        SendFTUXEndignReached();

        SendEndingUnlockedEvent(ending, runTime);
        progression.UnlockEnding(ending);

        LoadEnding(configuration, useTransition);
    }

    public void LoadEnding(EndingCinematicConfiguration configuration, bool useTransition = true)
    {
        session.LastEndingViewedIsUnlocked(configuration.skippable && sceneService.CurrentScene == "5.Gameplay");
        configuration.timeScale = slotOptions.TextSpeedScale;
        CinematicConfiguration = configuration;
        if (useTransition)
            TransitionToEnding(configuration.ending);
        else
            sceneService.GoToEndings();
    }

    private void SendFTUXEndignReached()
    {
        events.Trigger(new E_FTUX() { type = FTUXEventTypes.EndingReached });
    }

    private void TransitionToEnding(EndingTypes endingType)
    {
        events.Trigger<E_CameraTransitionExit>(new E_CameraTransitionExit()
        {
            OnTransitionExitEnded = () =>
            {
                sceneService.GoToEndings();
            }
        });
    }

    private void SendEndingUnlockedEvent(EndingTypes ending, float runTime)
    {
        if (!progression.IsEndingUnlocked(ending))
        {
            analytics.SendEndingUnlockedEvent(new AE_EndingUnlocked()
            {
                endingType = ending,
                endingsUnlocked = progression.UnlockedEndingsCount + 1,
                itemsObtained = Hero.instance.currentItems.Count,
                playingTime = runTime
            });
        }
    }
}
