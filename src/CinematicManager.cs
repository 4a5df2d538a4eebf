/*
 * Plays a list of cinematic steps one after another in a coroutine, hiding the camera zone,
 * blocking pause and optionally showing a letterbox and a skip button meanwhile. Each step gets
 * RunStep, is polled each frame through UpdateStep until CheckIsDone returns true or the cinematic
 * is skipped, and is closed with EndStep. Skipping goes through the event service: a skip event
 * starts a camera exit transition whose completion sets Skipped. EndCinematic restores control,
 * pause, camera zone and letterbox, then calls the callback given to PlayCinematic.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CinematicManager : SerializedMonoBehaviour
{
    public bool playOnAwake;
    public bool useLetterbox = true;
    public bool restoreLetterbox = true;
    public bool skippable = true;    
    public bool returnCameraZone = true;
    public bool hideChats = true;
    public List<CinematicStepBase> cinematicStepList = new List<CinematicStepBase>();
    public bool Skipped { get; private set; }

    private LetterboxController letterBox;
    private IEventService eventService;
    private CameraZoneController cameraZone;
    private Action onCinematicFinished = null;
    private bool skipSubscribed;
    private bool skipAllowed;

    /// <summary>
    /// Resolved from GameplayDirector on first use, not in Awake.
    /// </summary>
    private CameraZoneController CameraZone
    {
        get
        {
            if (cameraZone == null)
            {
                cameraZone = GameplayDirector.instance.CameraZone;
            }
            return cameraZone;
        }
    }

    void Awake()
    {
        letterBox = Camera.main.GetComponent<LetterboxController>();
        eventService = Atto.Core.Get<IEventService>();
    }

    /// <summary>
    /// Every step gets AwakeStep before playOnAwake can start the sequence, so steps are prepared
    /// even when playback starts later.
    /// </summary>
    private void Start()
    {
        foreach (var item in cinematicStepList)
        {
            item.AwakeStep(this);
        }
        if(playOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        PlayCinematic(null);
    }

    public void PlayCinematic(Action onCinematicFinished)
    {
        if(skippable)
        {
            // The skip subscription is tied to this GameObject and made once, and the skip button
            // is only shown for cinematics that can be skipped.
            if(!skipSubscribed)
                eventService.Suscribe<E_SkipCinematic>(this.gameObject, SkipCinematic);
            skipSubscribed = skipAllowed = true;
            eventService.Trigger(new E_SetSkipButton { visible = true });
        }

        CameraZone.Visible = false;
        GameplayDirector.instance.PauseDisabled = true;
        // The callback is stored per call; a new PlayCinematic before the previous run ends
        // replaces it.
        this.onCinematicFinished = onCinematicFinished;
        StartCoroutine(PlayingCinematic());
    }       

    private void SkipCinematic(E_SkipCinematic e)
    {
        // A cinematic that has finished ignores the skips of later ones.
        if(!skipAllowed)
            return;
        // Skipped is set only when the exit transition finishes, so the running step keeps
        // updating until the screen has faded out.
        eventService.Trigger(new E_CameraTransitionExit { OnTransitionExitEnded = () => Skipped = true });
    }

    IEnumerator PlayingCinematic()
    {
        Skipped = false;
        Hero.instance.PrepareForCinematic();        

        if(hideChats)
        {
            ChatManager.HideMessage(null);
        }

        if (useLetterbox)
        {
            letterBox.Activate(true);
        }

        for (int i = 0; i < cinematicStepList.Count; i++)
        {
            var currentStep = cinematicStepList[i];
            // Steps measure elapsedTime from this unscaled start, so their timers keep running
            // even while Time.timeScale is zero.
            currentStep.startTime = Time.unscaledTime;
            currentStep.RunStep(this);
            yield return new WaitUntil(() => {

                // Pause is disabled again on every poll, which keeps it blocked for the whole step
                // even if it is re-enabled meanwhile.
                GameplayDirector.instance.PauseDisabled = true;
                currentStep.UpdateStep(this);                
                // Once Skipped is true, each remaining step still gets RunStep, UpdateStep and
                // EndStep in turn, so what EndStep sets is still applied.
                return currentStep.CheckIsDone() || Skipped;

            });

            currentStep.EndStep(this);
        }

        EndCinematic();
    }
    void EndCinematic()
    {
        // Cleared first so skip events arriving after the end are ignored by SkipCinematic.
        skipAllowed = false;
        GameplayDirector.instance.PauseDisabled = false;
        ShowScreenIfSkipped();        
        HideSkipButton();
        Hero.instance.ReturnPlayerControl();
        CameraZone.Visible = returnCameraZone;

        if(useLetterbox && restoreLetterbox)
        {
            letterBox.Deactivate();
        }

        onCinematicFinished?.Invoke();
    }

    private void ShowScreenIfSkipped()
    {
        if(Skipped)
        {
            eventService.Trigger<E_CameraTransitionEnter>();
        }
    }

    private void HideSkipButton()
    {
        eventService.Trigger(new E_SetSkipButton { visible = false});
    }

    void OnDrawGizmos()
    {
        if(cinematicStepList.Count > 0)
        {
            // Lines join each step that reports a position to the previous one that did, so steps
            // without a position are left out of the path.
            Vector3? previousStep = null;
            for (int i = 0; i < cinematicStepList.Count; i++)
            {
                CinematicStepBase cinematicStep = cinematicStepList[i];
                if(cinematicStep != null)
                {
                    var stepPosition = cinematicStep.GetPosition();
                    if(stepPosition != null)
                    {
                        if (previousStep != null)
                        {
                            Gizmos.DrawLine(stepPosition.Value, previousStep.Value);
                        }
                        previousStep = stepPosition;
                        cinematicStep.DrawGizmo(previousStep.Value);
                    }
                }
            }
        }
    }
}
