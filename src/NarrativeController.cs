/*
 * Runs the narration box through events. E_Narrate stores the event's parameters, sets the header
 * and footer, can hide the map zone and show the letterbox, disables pause, and starts a
 * coroutine. The coroutine slides the box in, writes the text, waits according to the narration's
 * behaviour, and then hides the box or shows the footer. E_StopNarration snaps the box back at
 * once, E_VanishNarration animates it out, and E_ShowInteraction shows the footer. Gameplay
 * elements come back when the background's fade-out completes, or straight away on stop.
 * ShowMapArea, ShowLetterbox and SetHeader all read currentNarrationParameters.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using Sirenix.OdinInspector;
using Com.LuisPedroFonseca.ProCamera2D;

[RequireComponent(typeof(DOTweenAnimation))]
public class NarrativeController : SerializedMonoBehaviour
{
    /// <summary>
    /// When true, any key pressed during Update skips the text being written.
    /// </summary>
    [SerializeField] bool skippableNarration;

    [SerializeField] private float textSpeed = 30f;
    [SerializeField] private float inputSpeedFactor = 2f;

    [SerializeField] CharWroteRule[] charWroteRules = new CharWroteRule[0];
    [SerializeField] private float startDelay = 0.5f;
    [SerializeField] private float endDelay = 1f;

    /// <summary>
    /// Each narration overwrites this with its overrideStayTime, an extra wait after the end delay
    /// or input.
    /// </summary>
    [SerializeField] private float stayTime;
    [SerializeField] private TextMeshProUGUI header;
    [SerializeField] private TextMeshProUGUI narrativeText;
    [SerializeField] private FooterController footer;
    [SerializeField] private Image background;

    private DOTweenAnimation moveAnimation;
    private FTUXComponent FTUX;
    private TextWriter textWriter;
    private IEventService events;
    private ISlotOptionsService slotOptions;
    private E_Narrate currentNarrationParameters;

    private NarrationInteractionData[] interactions;
    private LetterboxController letterbox;
    /// <summary>
    /// Holds the background's authored alpha, and showing the box fades back to it.
    /// </summary>
    private float backgroundAlpha;

    /// <summary>
    /// Showing and hiding run the slide animation and the background fade with the same duration;
    /// game elements come back only after the fade-out ends, and a new fade ends the one before.
    /// </summary>
    private bool Visible
    {
        set
        {
            background.DOKill();
            if (value)
            {
                moveAnimation.DORestart();
                background.DOFade(backgroundAlpha, moveAnimation.duration);
            }
            else
            {
                moveAnimation.DOPlayBackwards();
                background.DOFade(0, moveAnimation.duration).OnComplete(() => { RestoreGameplayElements(); });
            }
        }
    }

    private void RestoreGameplayElements()
    {
        ShowMapArea();
        ShowLetterbox(false);
        DisablePause(false);
    }

    void Awake()
    {
        moveAnimation = GetComponent<DOTweenAnimation>();
        letterbox = ProCamera2D.Instance.GetComponent<LetterboxController>();
        FTUX = GetComponent<FTUXComponent>();
        // The alpha is captured before being zeroed, so the first show fades in from transparent
        // to the authored value.
        backgroundAlpha = background.color.a;
        background.color = new Color(background.color.r, background.color.g, background.color.b, 0);

        events = Atto.Core.Get<IEventService>();
        slotOptions = Atto.Core.Get<ISlotOptionsService>();

        // The speed is the base times the slot scale, the same product Refresh recomputes.
        textWriter = new TextWriter(this.narrativeText, charWroteRules, textSpeed * slotOptions.TextSpeedScale, inputSpeedFactor);
        events.Suscribe<E_Narrate>(this.gameObject, Narrate);
        events.Suscribe<E_StopNarration>(this.gameObject, StopNarration);
        events.Suscribe<E_VanishNarration>(this.gameObject, VanishNarration);
        events.Suscribe<E_ShowInteraction>(gameObject, ShowInteraction);
        slotOptions.onDataChanged += Refresh;
    }

    void OnDestroy()
    {
        slotOptions.onDataChanged -= Refresh;
    }

    void Update()
    {
        if (skippableNarration && Input.anyKeyDown)
        {
            textWriter.SkipNarration();
        }
    }

    void Refresh(SlotOptionsData optionData)
    {
        textWriter.SetSpeed(optionData.textSpeedScale * textSpeed);
    }

    void Narrate(E_Narrate narrateEvent)
    {
        stayTime = narrateEvent.overrideStayTime;
        // Pause stays disabled until RestoreGameplayElements runs.
        DisablePause(true);
        // Must be stored before SetHeader, ShowMapArea and ShowLetterbox, which read it.
        currentNarrationParameters = narrateEvent;
        interactions = narrateEvent.narrationInteraction.GetInteractions();

        SetHeader();

        footer.SetInteractions(interactions, narrateEvent.forceOptions);
        footer.Visible = narrateEvent.interactionVisible;

        ShowMapArea(false);
        ShowLetterbox();

        // A narration still running is stopped, so only this one writes and times the box.
        StopAllCoroutines();
        StartCoroutine(NarrateCoroutine());
    }

    private static void DisablePause(bool disable)
    {
        // Skipped when no GameplayDirector instance exists.
        if (GameplayDirector.instance != null)
            GameplayDirector.instance.PauseDisabled = disable;
    }

    private void ShowMapArea(bool value = true)
    {
        // Only narrations that asked to hide the zone change it, and the restore reads the same
        // flag.
        if (currentNarrationParameters.hideMapZone)
        {
            events.Trigger<E_VisibleCameraZone>(new E_VisibleCameraZone()
            {
                visible = value
            });
        }
    }

    private void ShowLetterbox(bool value = true)
    {
        if (currentNarrationParameters.useLetterBox)
        {
            letterbox.Activate(value);
        }
    }

    private void SetHeader()
    {
        var commingHeader = currentNarrationParameters.header;

        // An empty header hides its object, and a later narration that has a header shows it
        // again.
        if (commingHeader == null || commingHeader == "")
        {
            header.gameObject.SetActive(false);
        }
        else
        {
            header.gameObject.SetActive(true);
            header.text = commingHeader;
        }
    }

    void StopNarration(E_StopNarration e)
    {
        StopAllCoroutines();
        // Rewinding puts the box back at its start with no fade, so the background is cleared and
        // the game elements are restored here.
        moveAnimation.DORewind();
        background.DOKill();
        background.color = new Color(background.color.r, background.color.g, background.color.b, 0);
        RestoreGameplayElements();
    }

    IEnumerator NarrateCoroutine()
    {
        textWriter.Clear();
        Visible = true;

        yield return new WaitForSeconds(startDelay);
        // A textSpeed of zero or below takes the WriteText overload with 15f.
        if (textSpeed > 0f)
            yield return textWriter.WriteText(currentNarrationParameters.text);
        else
            yield return textWriter.WriteText(currentNarrationParameters.text, 15f);
        // EndOnInput waits until the hero's jump button reads DOWN; other behaviours wait endDelay
        // seconds.
        if (currentNarrationParameters.behaviour == NarrationBehaviour.EndOnInput)
            yield return new WaitUntil(() => Hero.instance.manualInput.JumpButton == PlatformerPro.ButtonState.DOWN);
        else
            yield return new WaitForSeconds(endDelay);

        float stayStartTime = Time.time;
        // With stayTime 0, this ends on the first frame on which time has advanced.
        yield return new WaitUntil(() => Time.time - stayStartTime > stayTime);

        // With no interactions the box vanishes and finished fires. With interactions, Interactive
        // shows the footer and leaves the box up without firing finished, and other behaviours
        // fire finished with the box still shown.
        if(interactions.Length == 0)
        {
            VanishNarration();
            events.Trigger<E_NarrationFinished>();
        }
        else
        {
            if(currentNarrationParameters.behaviour == NarrationBehaviour.Interactive)
            {
                footer.Visible = true;
            }
            else
            {
                events.Trigger<E_NarrationFinished>();
            }
        }
    }

    void VanishNarration(E_VanishNarration e)
    {
        VanishNarration();
    }

    void VanishNarration()
    {
        Visible = false;
        footer.Visible = false;
        // The FTUX event is triggered every time the box vanishes, whether from the coroutine or
        // from E_VanishNarration.
        FTUX.TriggerEvent();
    }

    void ShowInteraction(E_ShowInteraction e)
    {
        footer.Visible = true;
    }
}
