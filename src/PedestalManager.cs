/*
 * Tracks the whistle pedestals, which are this object's children addressed by sibling index. An
 * activation event marks one pedestal used and unmarks the previous one. A deactivation event
 * unmarks it and drops the saved respawn from the session. currentPedestal holds the used index,
 * or -1 for none.
 */
using System.Collections.Generic;
using UnityEngine;
using Atto;

public class PedestalManager : MonoBehaviour
{
    static PedestalManager instance;
    AudioSource pedestalSound;
    private int currentPedestal = -1;

    void Awake()
    {
        instance = this;
        pedestalSound = GetComponent<AudioSource>();
        IEventService eventService = Core.Get<IEventService>();
        eventService.Suscribe<E_DeactivateCurrentPedestal>(gameObject, DeactivateCurrentPedestal);
        eventService.Suscribe<E_WhistlePedestalActivated>(gameObject, OnWhistleAltarActivated);
    }

    private void OnWhistleAltarActivated(E_WhistlePedestalActivated e)
    {
        // Only one pedestal is used at a time, so the previous one is unmarked before the new id
        // is marked.
        if (currentPedestal >= 0)
            SetPedestalUsed(currentPedestal, false);
        SetPedestalUsed(e.id, true);
        currentPedestal = e.id;
        // GameplayDirector raises this event with playSound false on respawn, so restoring a
        // pedestal is silent.
        if (e.playSound)
            pedestalSound.Play();
    }

    private void SetPedestalUsed(int id, bool used = true)
    {
        transform.GetChild(id).GetComponent<WhistlePedestal>().SetPedestalUsed(used);
    }

    public static void SetBrokenPedestals(List<int> pedestals)
    {
        foreach (var p in pedestals)
        {
            // Each entry is skipped when no manager exists.
            instance?.SetPedestalBroken(p);
        }
    }

    void Activate_()
    {
        SetAllPedestalsBroken();
    }

    public void SetAllPedestalsBroken()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            SetPedestalBroken(i);
        }
        // Breaking all pedestals leaves none current.
        currentPedestal = -1;
    }

    void SetPedestalBroken(int pedestal)
    {
        GetPedestal(pedestal).SetPedestalBroken();
    }

    WhistlePedestal GetPedestal(int pedestal)
    {
        return transform.GetChild(pedestal).GetComponent<WhistlePedestal>();
    }

    void SetPedestalDeactivated(int id)
    {
        GetPedestal(id).SetPedestalUsed(false);
    }
    void DeactivateCurrentPedestal(E_DeactivateCurrentPedestal e)
    {
        // With no current pedestal the event changes nothing, and the session's respawn is left in
        // place.
        if (currentPedestal >= 0)
        {
            SetPedestalDeactivated(currentPedestal);
            currentPedestal = -1;
            Atto.Core.Get<ISessionService>().RemoveRespawn();
        }
    }
}
