/*
 * Runs the ending scene: it takes the ending chosen in the ending service's cinematic
 * configuration, detaches that ending's object from a collection ordered by ending type, points
 * the camera at it and plays a timed sequence of transition, narration typing and title and index
 * reveal, then waits for a key. Leaving goes through a camera exit transition that asks the scene
 * service to exit the ending. Skippable configurations can leave early from Update; others leave
 * at the end of the sequence. In the editor, debugEnding drives the same camera framing and
 * current-ending lookup.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndingDirector : SerializedMonoBehaviour
{
    public static EndingDirector instance_;

    private static EndingCinematicConfiguration cinematicConfiguration;
    private EndingBehaviour currentEndingBehaviour;

    public float skippingDelay = 2;
    
    [Title("References")]
    public Transform endingsCollection;

    public TextMeshProUGUI endHaikuText;
    public TextMeshProUGUI endIndexText;
    public TextMeshProUGUI gameOverText;
    public TextMeshProUGUI pressAnyButtonText;

    public GameObject gameOverTextPanel;
    public LocalizeString endingNumber;
            
    [Title("Music Director Paremeters")]
    public AudioClip endingMusic;
    public float loopAt;

    [Title("Editor Parameters")]
    public int itemsPerRow = 5;
    public bool overrideEnding;

    [OnValueChanged("SelectDebugEnding")]
    public EndingTypes debugEnding;
    
    
    private AmplifyColorEffect colorEffect;
    private ProCamera2DTransitionsFX cameraTransitions;
    private TextWriter textWriter;
    private Chronometer chronometer;
    private IEventService events;
    private bool debugMode;
    private SkinDataInfo previousHeroSkin;

    /// <summary>
    /// Falls back to FindObjectOfType while instance_ is null, which also works in edit mode.
    /// </summary>
    public static EndingDirector instance
    {
        get
        {
            if(instance_ == null)
            {
                instance_ = FindObjectOfType<EndingDirector>();
            }

            return instance_;
        }
    }

    [Title("Debug")]
    public static EndingTypes? currentLoadedEnding
    {
        // Play mode reads the configuration set in Awake; edit mode reads the inspector's
        // debugEnding, which EndingBehaviour uses to lay out its preview grid.
        get
        {            
            if(Application.isPlaying)
            {
                return cinematicConfiguration.ending;
            }
            else
            {
                return instance.debugEnding;
            }
        }
    }

    static int totalEndingCount
    {
        get
        {
            // Counts every enum value but Null. The displayed total subtracts one more, for None.
            return System.Enum.GetValues(typeof(EndingTypes)).Length - 1;
        }
    }

    private void Awake()
    {
        events = Atto.Core.Get<IEventService>();
        cinematicConfiguration = Atto.Core.Get<IEndingService>().CinematicConfiguration;
        // The writer types into endHaikuText, with its own rules for the listed punctuation
        // characters.
        textWriter = new TextWriter(endHaikuText, new CharWroteRule[] {
            new CharWroteRule { character = ',', timeSpeed = 2 }, 
            new CharWroteRule { character = '?', timeSpeed = 1 }, 
            new CharWroteRule { character = '!', timeSpeed = 1 },
            new CharWroteRule { character = '.', timeSpeed = 1, ignoreRuleIfNext = { '0' } } }, 15f, 2f);        

        Initialize();

        if (cinematicConfiguration.ending != EndingTypes.None)
        {
            // Child index is the ending value minus one, so the collection's children must follow
            // enum order from value 1: value 3 picks the third child.
            var endingSceneElelement = endingsCollection.GetChild((int)cinematicConfiguration.ending - 1);
            endingSceneElelement.SetParent(null);
            currentEndingBehaviour = endingSceneElelement.GetComponent<EndingBehaviour>();
        }
    }

    private void Start()
    {
        Camera mainCamera = Camera.main;
        cameraTransitions = mainCamera.GetComponent<ProCamera2DTransitionsFX>();
        colorEffect = mainCamera.GetComponent<AmplifyColorEffect>();
        chronometer = new Chronometer(true, true);

        MusicDirector.SwitchMusic(endingMusic, loopAt);

        // In debug mode a None debug ending stops here before anything is displayed; otherwise the
        // configuration is replaced by one built from debugEnding, with its other fields at their
        // defaults.
        if(debugMode)
        {
            if(debugEnding == EndingTypes.None)
            {
                return;
            }
            else
            {
                cinematicConfiguration = new EndingCinematicConfiguration { ending = debugEnding };
            }
        }

        if (currentEndingBehaviour != null)
        {
            DisplayEnding(currentEndingBehaviour);
        }
        else 
        {
            Debug.LogError("Couldn't find ending behaviour");
        }
    }

    private void Update()
    {
        // Skipping is only accepted after skippingDelay seconds. Disabling this component stops the
        // exit from firing again on later key presses; skippable stays set, so the display coroutine
        // does not exit a second time and the exit gives the previous skin back.
        if (cinematicConfiguration.skippable && chronometer.TimeElapsed > skippingDelay && PressedAnyKey())
        {
            ExitEndingScene();
            enabled = false;
            SaveInProgressController.DisplaySaveInProgress();
            Time.timeScale = 1;
        }
    }

    void SelectDebugEnding()
    {
        // Every ending behaviour with the chosen type is focused in turn, so the last match found
        // keeps the camera.
        var endingBehaviours = FindObjectsOfType<EndingBehaviour>();
        foreach (var endingBehaviour in endingBehaviours)
        {
            if (endingBehaviour.endingData.endingType == debugEnding)
            {
                FocusCameraOnEnding(endingBehaviour);
            }
        }
    }

    void DisplayEnding(EndingBehaviour endingBehaviour)
    {        
        // Refreshing first makes the Title and Narration read later use the current language.
        endingBehaviour.endingData.ForceRefreshStrings();
        FocusCameraOnEnding(endingBehaviour);
        colorEffect.LutTexture = endingBehaviour.endingData.LutTexture;
        StartCoroutine(DisplayingEnding(endingBehaviour));
    }

    private void FocusCameraOnEnding(EndingBehaviour endingBehaviour)
    {
        Vector3 endingViewPosition = endingBehaviour.transform.position;
        if (Application.isPlaying)
        {
            var proCamera = ProCamera2D.Instance;
            proCamera.RemoveAllCameraTargets();
            proCamera.AddCameraTarget(endingBehaviour.transform);
        }
        else
        {
            // Edit mode has no camera target, so the main camera is moved directly, keeping z at
            // -10.
            Camera.main.transform.position = new Vector3(endingViewPosition.x, endingViewPosition.y, -10);
        }
    }

    IEnumerator DisplayingEnding(EndingBehaviour endingBehaviour)
    {
        float startTime = Time.time;
        EndingData endingData = endingBehaviour.endingData;
        IHeroSkinsService heroSkinsService = Atto.Core.Get<IHeroSkinsService>();
        ISessionService sessionService= Atto.Core.Get<ISessionService>();
        // Saved before any change so ExitEndingScene can give this skin back for skippable
        // configurations.
        previousHeroSkin = heroSkinsService.Current;

        // The BeforeEnding skin change applies only while the ending's initial text is not yet
        // marked read.
        if(!sessionService.IsInitialTextReaded(endingData.endingType) && endingData.changeSkinMode == ChangeSkinModes.BeforeEnding)
        {
            heroSkinsService.Set(endingData.skinToChange);
        }

        EndingTypes endingType = endingBehaviour.endingData.endingType;
        IProgressionService progression = Atto.Core.Get<IProgressionService>();
        int endingNumber = progression.GetEndingNumber(endingType);
        gameOverText.text = endingBehaviour.endingData.Title;
        // Shows this ending's number against totalEndingCount - 1, which leaves out both Null and
        // None.
        endIndexText.text = string.Format(this.endingNumber.LocalizedStringResult, endingNumber, totalEndingCount - 1);

        // Time is frozen during the entry transition, so the half-second wait must be realtime; a
        // scaled wait would not advance at timeScale 0.
        Time.timeScale = 0;
        cameraTransitions.TransitionEnter();
        yield return new WaitForSecondsRealtime(0.5f);

        Time.timeScale = cinematicConfiguration.timeScale;
        // Measured in scaled time: with a configuration timeScale of 0.5, a delay of 5 lasts 10
        // real seconds.
        yield return new WaitForSeconds(endingBehaviour.endingData.animationDelay);

        yield return textWriter.WriteText(endingBehaviour.endingData.Narration);

        // Waits for the animation event, or for more than 30 seconds of Time.time counted from the
        // start of this coroutine.
        yield return new WaitUntil(() => endingBehaviour.animationCompleted || Time.time - startTime > 30);

        endIndexText.DOFade(1, 0.5f);
        yield return new WaitForSeconds(1);
        // SetUpdate(true) runs the bounce tween on unscaled time.
        gameOverTextPanel.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.OutBounce).SetUpdate(true);
        yield return new WaitForSeconds(2f);


        pressAnyButtonText.gameObject.SetActive(true);
        yield return new WaitUntil(() => PressedAnyKey() || debugMode);

        Time.timeScale = 1;
        if (!debugMode)
        {
            // The achievement is unlocked only when the progression service reports this ending as
            // unlocked.
            if (progression.IsEndingUnlocked(endingType))
            {
                Atto.Core.Get<IAchievementService>().UnlockAchievement(endingType);
            }

            SaveInProgressController.DisplaySaveInProgress();

            // Skippable configurations leave through Update instead.
            if (!cinematicConfiguration.skippable)
            {
                ExitEndingScene();
            }
        }
    }

    private void ExitEndingScene()
    {
        // Scene exit and skin restore wait until the camera exit transition has finished.
        events.Trigger(new E_CameraTransitionExit { OnTransitionExitEnded = ()=>
            {
                Atto.Core.Get<ISceneService>().ExitEnding();

                if (cinematicConfiguration.skippable)
                {
                    Atto.Core.Get<IHeroSkinsService>().Set(previousHeroSkin);
                }
            }
        });
        
    }

    bool PressedAnyKey()
    {
        // Any touch on screen also counts as a key press.
        return Input.GetKeyDown(KeyCode.Escape) || Input.anyKeyDown || Input.touchCount > 0;
    }
    void Initialize()
    {
        // The index text starts fully transparent so the sequence can fade it in later.
        endIndexText.DOFade(0, 0);
    }
}
