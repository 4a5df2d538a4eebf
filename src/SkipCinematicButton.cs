/*
 * A Button that appears on E_SetSkipButton events and, when clicked, raises E_SkipCinematic and
 * hides itself. Visibility is expressed through interactable.
 */
using Atto;
using UnityEngine;
using UnityEngine.UI;

public class SkipCinematicButton : Button {

    IEventService eventService;
    
    bool visible = false;

    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            // Only a change updates interactable, so repeated events with the same flag do
            // nothing.
            if (visible != value)
            {
                interactable = value;
                visible = value;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Awake can run outside play mode, so the service lookup and subscriptions happen only
        // while playing.
        if (Application.isPlaying)
        {
            eventService = Core.Get<IEventService>();
            eventService.Suscribe<E_SetSkipButton>(gameObject, ShowButton);
            onClick.AddListener(TriggerSkipCinematicEvent);
        }

        Select();
    }

    void TriggerSkipCinematicEvent()
    {
        eventService.Trigger<E_SkipCinematic>();
        Visible = false;
    }

    private void ShowButton(E_SetSkipButton e)
    {
        Visible = e.visible;
    }

}
