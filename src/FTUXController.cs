/*
 * Decides whether this is the player's first session and reports FTUX progress to analytics. Start
 * sets the shared static State to RetrievingData and loads a stored flag. The callback settles
 * State, then broadcasts E_FTUXControllerDataRetrieved so waiting FTUXEventSenders can act.
 * Relayed E_FTUX events go to analytics until PressPlayInGallery ends the flow.
 */
using UnityEngine;
using Atto;

public class FTUXController : MonoBehaviour
{
    private IAnalyticsService analyticsService;
    private IDataBase dataBase;
    private IEventService events;

    const string FIRST_TIME_KEY = "firstTime";

    public static FTUXPlayerDataStates State { get; private set; }

    private void Awake()
    {
        analyticsService = Core.Get<IAnalyticsService>();
        dataBase = Core.Get<IDataBase>();
        events = Core.Get<IEventService>();
    }

    void Start()
    {
        State = FTUXPlayerDataStates.RetrievingData;
        // Defaults to true, so a player with no saved value counts as first-time.
        dataBase.Load<bool>(FIRST_TIME_KEY, true)
            .Done(
                (bool firstTime) =>
                {
                    if (firstTime)
                    {
                        State = FTUXPlayerDataStates.FirstTime;
                        // Saved immediately, so the next session loads false and becomes
                        // NotFirstTime.
                        dataBase.Save(FIRST_TIME_KEY, false);
                        SendEvent(FTUXEventTypes.StartGame, false);
                    }
                    else
                    {
                        State = FTUXPlayerDataStates.NotFirstTime;
                        // Returning players need no tracking, so the controller removes itself.
                        Destroy(this);
                    }

                    events.Trigger(new E_FTUXControllerDataRetrieved());
                }
                );

        events.Suscribe<E_FTUX>(gameObject, FTUXEventHandler);
    }

    void FTUXEventHandler(E_FTUX e) => SendEvent(e.type, e.type == FTUXEventTypes.PressPlayInGallery);

    /// <summary>
    /// Ending the flow sets State to NotFirstTime, which makes senders that start later disable
    /// themselves.
    /// </summary>
    private void SendEvent(FTUXEventTypes type, bool endFTUX = false)
    {
        analyticsService.SendFTUXEvent(type.ToString());
        if (endFTUX)
        {
            State = FTUXPlayerDataStates.NotFirstTime;
            Destroy(this);
        }
    }
}
