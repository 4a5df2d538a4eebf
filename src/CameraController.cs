/*
 * Connects the event service to the ProCamera2D extensions on the same object. Awake gathers the
 * components and the service, and Start subscribes handlers only for the extensions that are
 * present. Shake, transition-exit and transition-enter events drive those components, and room
 * changes are republished as room-enter events. A credits event tweens the camera's viewport rect.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private ProCamera2DRooms rooms;
    private ProCamera2DShake shaker;
    private ProCamera2DTransitionsFX transitions;
    private IEventService events;
    private Camera camera;

    private void Awake()
    {
        camera = GetComponent<Camera>();
        shaker = GetComponent<ProCamera2DShake>();
        rooms = GetComponent<ProCamera2DRooms>();
        transitions = GetComponent<ProCamera2DTransitionsFX>();
        events = Atto.Core.Get<IEventService>();
    }

    private void Start()
    {
        ConfigureScreenShake();
        ConfigureRooms();
        ConfigureTransitions();

        // Subscribed regardless of which extensions exist, since it uses only the Camera
        // component.
        events.Suscribe<E_CameraPrepareForCredits>(gameObject, OnCredits);
    }

    private void OnCredits(E_CameraPrepareForCredits e)
    {
        camera.DORect(e.target, e.timeToMove);
    }

    private void ConfigureTransitions()
    {
        if (transitions != null)
        {
            events.Suscribe<E_CameraTransitionExit>(gameObject, MakeTransition);
            events.Suscribe<E_CameraTransitionEnter>(gameObject, EndTransition);
        }
    }

    private void ConfigureRooms()
    {
        if (rooms != null)
            rooms.OnStartedTransition.AddListener(OnStartedTransition);
    }

    private void ConfigureScreenShake()
    {
        if (shaker != null)
        {
            events.Suscribe<E_CameraShake>(gameObject, DoCameraShake);

            // Assigned rather than added, so this replaces any other completion handler on the
            // shaker.
            shaker.OnShakeCompleted = TriggerShakeCompletedEvent;
        }
    }

    private void OnStartedTransition(int to, int from)
    {
        // A negative target index gets an empty name instead of indexing Rooms.
        var name = (to >= 0) ? rooms.Rooms[to].ID : "";
        events.Trigger(new E_CameraOnRoomEnter() { id = to, name = name });
    }

    private void DoCameraShake(E_CameraShake e)
    {
        // Any shake in progress is stopped before the new preset starts.
        shaker.StopShaking();
        shaker.Shake(e.shakePreset);
    }

    private void TriggerShakeCompletedEvent() { events.Trigger<E_CameraShakeComplete>(); }

    private void MakeTransition(E_CameraTransitionExit e)
    {
        // The caller's callback is installed just before each transition, so the latest event
        // decides what runs when it ends.
        transitions.OnTransitionExitEnded = e.OnTransitionExitEnded;
        transitions.TransitionExit();
    }

    private void EndTransition(E_CameraTransitionEnter e)
    {
        transitions.OnTransitionEnterEnded = e.OnTransitionEnterEnded;
        transitions.TransitionEnter();
    }
}
