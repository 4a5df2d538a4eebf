/*
 * Base for components that publish FTUX events, gated by FTUXController.State. Before the state is
 * known, one event is held and released when the controller broadcasts its data-retrieved event.
 * For a returning player the component disables itself, and events are dropped.
 */
using UnityEngine;
using Atto;

public abstract class FTUXEventSender : MonoBehaviour
{
    private IEventService eventService;
    /// <summary>
    /// Holds only the latest pending event; a second SendEvent before retrieval replaces the first.
    /// </summary>
    System.Action onRetrievedData; //to control the timing of an event

    protected virtual void Awake()
    {
        eventService = Core.Get<IEventService>();
    }

    protected virtual void Start()
    {
        CheckControllerState(again: false);
    }

    void CheckControllerState(bool again = false)
    {
        switch (FTUXController.State)
        {
            case FTUXPlayerDataStates.RetrievingData:
                eventService.Suscribe<E_FTUXControllerDataRetrieved>(gameObject, ControllerStateUpdated);
                break;
            case FTUXPlayerDataStates.NotFirstTime:
                enabled = false;
                break;
            case FTUXPlayerDataStates.FirstTime:
                // again is true only after the retrieved event, so a pending event fires once the
                // state has settled on FirstTime.
                if (again && onRetrievedData != null)
                {
                    onRetrievedData();
                }
                break;
        }
    }

    void ControllerStateUpdated(E_FTUXControllerDataRetrieved e)
    {
        CheckControllerState(again: true);
    }

    protected void SendEvent(FTUXEventTypes type)
    {
        if (FTUXController.State == FTUXPlayerDataStates.RetrievingData)
        {
            // Deferred instead of sent, since the player may turn out to be returning.
            onRetrievedData = () => Trigger(type);
            return;
        }

        if (FTUXController.State == FTUXPlayerDataStates.FirstTime)
        {
            Trigger(type);
        }
    }

    void Trigger(FTUXEventTypes type) => eventService.Trigger(new E_FTUX() { type = type });
}
