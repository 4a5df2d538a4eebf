/*
 * Plays the opening cinematic when E_TriggerInitialCinematic arrives, turning off the kingdom
 * ambient collider and showing the full bed, and schedules the TakeTheDayOff ending after
 * triggerEndingPast seconds. While the component stays enabled, any key or touch raises
 * E_SkipCinematic. It is disabled at Start unless the initial text for last run's ending was read,
 * or later when E_WaitingInput arrives. Disabling kills the pending ending sequence and drops the
 * service references.
 */
using Atto;
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;

public class InitialCinematicReferences : MonoBehaviour {

    [SerializeField] private Collider2D kingdomAmbient;
    [SerializeField] private GameObject fullBed;

    private ISessionService session;
    private IEventService events;
    private bool isDisplayed;
    private String optionAxis;

    private CinematicManager initialCinematic;

    [SerializeField] float triggerEndingPast = 300;


    Sequence triggerEndingSequence;

    void Awake()
    {
        session = Atto.Core.Get<ISessionService>();
        events = Atto.Core.Get<IEventService>();
        initialCinematic = GetComponent<CinematicManager>();
        events.Suscribe<E_TriggerInitialCinematic>(gameObject, triggerCinematic);
   }

    private void triggerCinematic(E_TriggerInitialCinematic obj)
    {
        kingdomAmbient.enabled = false;
        fullBed.SetActive(true);
        initialCinematic.Play();

        // With the default 300, the ending loads five minutes after the cinematic starts unless
        // CancelEndingCounter runs first.
        triggerEndingSequence = DOTween.Sequence().InsertCallback(triggerEndingPast, ()=> GameplayDirector.LoadEnding(EndingTypes.TakeTheDayOff, 0.5f));
    }

    void Start()
    {
        EnableSkippingIfInitialTextIsDisplayed();
    }

    private void EnableSkippingIfInitialTextIsDisplayed()
    {
        EndingTypes endingType = Atto.Core.Get<IProgressionService>().EndingUnlockedInLastRun.endingType;
        if (session.IsInitialTextReaded(endingType))
        {
            events.Suscribe<E_WaitingInput>(gameObject, OnWaitingInput);
            return;
        }

        DisableComponent();
    }
    



    void Update()
    {
        if (Input.anyKeyDown || Input.touchCount > 0)
        {
            events.Trigger<E_SkipCinematic>();
            DisableComponent();
        }
    }

    private void OnWaitingInput(E_WaitingInput e)
    {
        DisableComponent();
    }

    private void DisableComponent()
    {
        CancelEndingCounter();
        session = null;
        events = null;
        this.enabled = false;
    }

    public void CancelEndingCounter()
    {
        triggerEndingSequence.Kill();
        triggerEndingSequence = null;
    }
}
