/*
 * Teleports the hero to a destination transform when used, until a shotgun pickup event turns it
 * off. The teleport runs as a coroutine. BeforeTeleport locks pausing and input and starts the
 * camera exit transition. Teleport waits 0.5 s, moves the hero, starts the camera entry and waits
 * 0.5 s more. AfterTeleport restores pausing, input, the camera zone and automatic room
 * activation.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections;
using UnityEngine;

public class Portal : MonoBehaviour, IInteractable
{
    public Transform destination;
    /// <summary>
    /// Room the camera is forced into after the exit transition; an empty value leaves room choice
    /// automatic.
    /// </summary>
    public string centerOnRoom = "";

    IEventService events;

    bool hasShotgun;

    /// <summary>
    /// Once the shotgun is picked up, the trigger handlers stop setting or clearing the hero's
    /// interactable.
    /// </summary>
    public bool IsInteractionAvailable => !hasShotgun;

    ProCamera2DRooms rooms;

    AudioSource audioSource;

    private void Awake()
    {
        events = Atto.Core.Get<IEventService>();
        events.Suscribe<E_ShotgunPicked>(gameObject, OnShotgunPicked);

        rooms = ProCamera2D.Instance.GetComponent <ProCamera2DRooms>();

        audioSource = GetComponent<AudioSource>();
    }


    private void OnShotgunPicked(E_ShotgunPicked e)
    {
        hasShotgun = true;
    }

    public void Interact()
    {
        StartCoroutine(Teleporting());
    }

    /// <summary>
    /// Stay rather than Enter, so the portal claims the interactable on each physics step while the
    /// hero overlaps it.
    /// </summary>
    public void OnTriggerStay2D(Collider2D collision)
    {
        if (IsInteractionAvailable && collision.gameObject == Hero.instance.gameObject)
        {
            Hero.instance.Interactable = this;
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (IsInteractionAvailable && collision.gameObject == Hero.instance.gameObject)
        {
            Hero.instance.Interactable = null;
        }
    }

    private IEnumerator Teleporting()
    {
        BeforeTeleport();
        yield return Teleport();
        AfterTeleport();
    }

    private void BeforeTeleport()
    {
        if (audioSource != null)
            audioSource.Play();

        GameplayDirector.instance.PauseDisabled = true;
        Hero.instance.InputState = HeroInputState.Disabled;

        events.Trigger(new E_VisibleCameraZone() { visible = false });
        events.Trigger(new E_CameraTransitionExit()
        {
            OnTransitionExitEnded = () =>
            {
                // Automatic room activation is turned off so the forced room stays active;
                // AfterTeleport turns it back on.
                if (centerOnRoom.Length > 0)
                {
                    rooms.AutomaticRoomActivation = false;
                    rooms.EnterRoom(centerOnRoom, false);
                }
            }
        });
    }

    private IEnumerator Teleport()
    {
        yield return new WaitForSeconds(0.5f);
        Hero.instance.transform.position = destination.position;
        
        events.Trigger(new E_CameraTransitionEnter());

        yield return new WaitForSeconds(0.5f);
    }

    private void AfterTeleport()
    {
        GameplayDirector.instance.PauseDisabled = false;
        events.Trigger(new E_VisibleCameraZone() { visible = true });

        rooms.AutomaticRoomActivation = true;

        Hero.instance.InputState = HeroInputState.Enabled;
    }
}
