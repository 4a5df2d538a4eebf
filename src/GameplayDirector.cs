/*
 * Runs one gameplay run as a scene singleton. Awake publishes instance and fetches the services,
 * and Start then starts the run chronometer, counts the run, either restores a saved respawn or
 * fires the initial cinematic, and applies the effects of the ending unlocked in the last run
 * (hero name prefix, skin). Update turns the Pause axis into single toggles of the pause menu. The
 * static LoadEnding and EndGame close the run, adding elapsed time to total playtime unless every
 * enabled ending is unlocked. The static members dereference instance, so they rely on Awake
 * having run.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameplayDirector : MonoBehaviour
{
    public static GameplayDirector instance;
    static HeroSkinTypes previousSkin;

    /// <summary>
    /// This function returns true if the pause is blocked.
    /// </summary>
    public bool PauseBlocked {
        // Setting true also forces PauseDisabled on, and while blocked the PauseDisabled setter
        // ignores writes. Re-enabling pause therefore takes clearing PauseBlocked first and then
        // setting PauseDisabled to false.
        get => _pauseBlocked; set
        {
            if (value)
            {
                _pauseDisabled = true;
            }
            _pauseBlocked = value;
        }
    }
    /// <summary>
    /// This function returns true if the pause is not allowed because of the player's actions.
    /// </summary>
    public bool PauseDisabled { get => _pauseDisabled; set
        {
            if(!PauseBlocked)
                _pauseDisabled = value;
        }
    }
    /// <summary>
    /// This function returns true if the game is paused.
    /// </summary>
    public bool Paused => pauseMenu.Paused;

    /// <summary>
    /// Reports 0 once every enabled ending is unlocked, otherwise the elapsed time of the current
    /// run's chronometer.
    /// </summary>
    public static float CurrentRunTime
    {
        get
        {
            if (allEndingsUnlocked)
                return 0;
            return instance.run.TimeElapsed;
        }
    }
    public CameraZoneController CameraZone => cameraZone;

    [SerializeField] CameraZoneController cameraZone;

    [Title("Debug")]
    public bool logCurrentTime = false;
    public bool disableEndingTriggers = false;
    public bool setNormalSkinAtStartForDebug = false;

    /// <summary>
    /// Set by the first accepted LoadEnding and never cleared here, so each director loads at most
    /// one ending.
    /// </summary>
    bool endingSelected;

    [Title("Exit popup")]
    [SerializeField] PauseMenuController pauseMenu;

    IEndingService endingService;
    IProgressionService progression;
    ISessionService session;
    IEventService events;
    FTUXComponent FTUX;

    Chronometer run;

    bool pausePressed = false;
    bool isDebugSkinSet = false;


    private void Awake()
    {
        instance = this;
        endingService = Atto.Core.Get<IEndingService>();
        progression = Atto.Core.Get<IProgressionService>();
        session = Atto.Core.Get<ISessionService>();
        FTUX = GetComponent<FTUXComponent>();
        events = Atto.Core.Get<IEventService>();
    }

    private void Start()
    {
        // Starts empty at every Start, discarding any entries given in the inspector.
        disabledEndings = new List<EndingTypes>();
        run = new Chronometer(false, true);
        // Static and recomputed at each Start. While true, CurrentRunTime reads 0 and
        // UpdateTimePlaying adds nothing.
        allEndingsUnlocked = progression.EndingsEnabled == progression.UnlockedEndingsCount;
        // AddRun happens before ApplyPreviousEndSettings, so its Runs > 1 check already counts
        // this run.
        session.AddRun();
        pauseMenu.Setup(run);
        FTUX.TriggerEvent();
        SetSceneState();
        ApplyPreviousEndSettings();
        // Runs after ApplyPreviousEndSettings, so a Super or SuperDark skin chosen there is also
        // replaced by Normal.
        SetCorrectSkin();
    }

    /// <summary>
    /// Downgrades Super and SuperDark to Normal and leaves any other skin as is. EndGame calls it
    /// again on the way out.
    /// </summary>
    private void SetCorrectSkin()
    {
        var skinService = Atto.Core.Get<IHeroSkinsService>();
        var currentSkin = skinService.Current.HeroSkinTypesID;
        if (currentSkin == HeroSkinTypes.Super || currentSkin == HeroSkinTypes.SuperDark)
        {
            skinService.Set(HeroSkinTypes.Normal);
        }
    }

    private void ApplyPreviousEndSettings()
    {
        var endingData = progression.EndingUnlockedInLastRun;
        // Applies only on a run after the first and while the last ending's initial text is
        // unread. SetInitialCinematicEnded or a respawn marks that text read, which stops these
        // effects from repeating.
        if(!session.IsInitialTextReaded(endingData.endingType) && session.Runs > 1)
        {
            var skinService = Atto.Core.Get<IHeroSkinsService>();
            // Any mode other than None removes the hero name prefix, including OnLoadScreen, whose
            // skin change happens in the loading and main menu scenes instead.
            if (endingData.changeSkinMode != ChangeSkinModes.None)
                Atto.Core.Get<ILocalizationParametersService>().RemovePrefix(LocalizationParameterKeys.hero);
            if (endingData.changeSkinMode == ChangeSkinModes.OnNewGame)
                skinService.Set(endingData.skinToChange);
        }
    }

    public int minionMassacreThreeshold = 200;
    [Title("Sam's Dirty Globals")]
    public int currentMinionMassacreCount;
    public int currentArenaMinions = 0;
    public bool isDarkStoneDestroyed;
    public int fairyMassacreThreeshold = 5;
    public int currentFairyMassacreCount;
    public List<EndingTypes> disabledEndings = new List<EndingTypes>();

    /// <summary>
    /// Increments nothing itself; it only compares currentMinionMassacreCount with the threshold
    /// (200 by default). Past it, the massacre ending loads if still locked and not in
    /// disabledEndings, and if already unlocked the arena trigger collapses instead. A locked but
    /// disabled ending does nothing.
    /// </summary>
    internal void IncreaseMassacreCounter()
    {
        if(currentMinionMassacreCount >= minionMassacreThreeshold)
        {
            if(!progression.IsEndingUnlocked(EndingTypes.HundredMinionsMassacre))
            {
                if(!disabledEndings.Contains(EndingTypes.HundredMinionsMassacre))
                    LoadEnding(EndingTypes.HundredMinionsMassacre, 0.5f);
            }
            else
            {
                FindObjectOfType<ArenaWeightTrigger>().Collapse();
            }
                
        }
    }



    public void SetNewRunName()
    {
        var endingData = progression.EndingUnlockedInLastRun;
        var paramsService = Atto.Core.Get<ILocalizationParametersService>();
        var twitchService = Atto.Core.Get<TwitchService>();
        // Uses the same conditions as ApplyPreviousEndSettings plus a non-empty rename key. With
        // overrideName, the key replaces the hero name outright, skipped while HasUserChating is
        // true; otherwise the key becomes a prefix.
        if (!session.IsInitialTextReaded(endingData.endingType) && session.Runs > 1 && !string.IsNullOrEmpty(endingData.keyToRenameOnNextRun))
        {
            if (endingData.overrideName) 
            {
                if(!twitchService.HasUserChating)
                    paramsService.SetParameterByKey(LocalizationParameterKeys.hero, endingData.keyToRenameOnNextRun);
            }
            else
            {
                paramsService.SetPrefixKey(LocalizationParameterKeys.hero, endingData.keyToRenameOnNextRun);
            }
        }
    }

    public void SetInitialCinematicEnded()
    {
        events.Trigger<E_InitialCinematicEnded>();
        // Marking the text read ends the next-run effects gated on IsInitialTextReaded.
        session.SetCinematicTextReaded(progression.EndingUnlockedInLastRun.endingType);
    }

    private void SetSceneState()
    {
        // A saved respawn is consumed here. The hero returns with the saved items, the saved tiles
        // and boulders are removed again, and the pedestal lights without sound. The respawn
        // cinematic then plays instead of the initial one.
        if(session.HasRespawn())
        {
            RespawnState respawn = session.GetRespawn();
            session.SetRespawnUsed(respawn.respawnId);
            Hero.instance.Respawn(respawn.point, respawn.items);
            TilemapManager.RemoveTiles(respawn.removedTiles);
            BoulderManager.RemoveBoulders(respawn.removedBoulders);
            events.Trigger<E_WhistlePedestalActivated>(new E_WhistlePedestalActivated { id = respawn.respawnId, playSound = false });
            session.SetCinematicTextReaded(progression.EndingUnlockedInLastRun.endingType);
            events.Trigger(default(E_TriggerRespawnCinematic));
            return;
        }

        events.Trigger(default(E_TriggerInitialCinematic));
    }

    void Update()
    {
        if (logCurrentTime)
        {
            Debug.Log(Time.unscaledTime);
        }
        // Produces one toggle per press. After toggling, pausePressed stays set until the axis
        // reads anything other than 1, and only then can a nonzero reading toggle again. Nothing
        // toggles while PauseDisabled is true.
        if (pausePressed)
        {
            if (Input.GetAxisRaw("Pause") != 1)
            {
                pausePressed = false;
            }
        }
        else
        {
            if(!PauseDisabled)
                if(Input.GetAxisRaw("Pause") != 0)
                {
                    pauseMenu.TogglePause();
                    pausePressed = true;
                }
        }
    }

    public static void AddRunTimeToTimePlaying()
    {
        instance.UpdateTimePlaying();
    }

    private void UpdateTimePlaying()
    {
        // Playtime stops accumulating once all enabled endings are unlocked.
        if (!allEndingsUnlocked)
        {
            progression.AddTimePlaying(run.TimeElapsed);
        }
    }

    private bool _pauseBlocked;
    private bool _pauseDisabled;
    private static bool allEndingsUnlocked = false;

    /// <summary>
    /// Call this function when we want to go back to title
    /// </summary>
    public static void EndGame()
    {
        // Input blocking and the respawn reset happen immediately. The skin fix, playtime update
        // and scene exit wait for the camera exit transition to finish.
        Hero.instance.InputState = HeroInputState.Blocked;
        Atto.Core.Get<ISessionService>().ResetRespawnData();
        Atto.Core.Get<IEventService>().Trigger(new E_CameraTransitionExit{OnTransitionExitEnded = ()=> {
            instance.SetCorrectSkin();
            AddRunTimeToTimePlaying();
            Atto.Core.Get<ISceneService>().ExitGameplay();
        } });
    }

    public static void SetRespawnPoint(Vector2 respawnPoint, int pedestalId)
    {
        // Snapshots the hero's items and the removed tiles and boulders along with the point, for
        // SetSceneState to restore. Does nothing when no director exists.
        instance?.session.SetRespawn(new RespawnState
        {
            point = respawnPoint,
            respawnId = pedestalId,
            items = Hero.instance.GetCurrentItemsType(),
            removedTiles = TilemapManager.GetCurrentRemovedTiles(),
            removedBoulders = BoulderManager.GetCurrentRemovedBoulders()
        });
    }

    public void LoadEndingFromButton(EndingTypes endingType, float delay = 0.5f)
    {
        LoadEnding(endingType, delay);
    }

    public static void LoadEnding(EndingTypes endingType, float delay = 0.5f)
    {
        // With isSuperLonk set, every ending except UltimateEnding is ignored.
        if (Hero.instance.isSuperLonk && endingType != EndingTypes.UltimateEnding)
        {
            Debug.Log("Ending bypassed because of SuperLonk");
            return;
        }
        // Only the first ending per director is accepted, and none while disableEndingTriggers is
        // set. Pause is disabled at once. After delay seconds (0.5 by default), playtime is added
        // and the run is finalized with its elapsed time, marked skippable only if the ending was
        // already unlocked.
        if (!instance.endingSelected && !instance.disableEndingTriggers)
        {
            instance.endingSelected = true;
            instance.PauseDisabled = true;
            DOTween.Sequence().InsertCallback(delay, ()=> 
            {
                instance.UpdateTimePlaying();
                var cinematicConfiguration = new EndingCinematicConfiguration { ending = endingType, skippable = Atto.Core.Get<IProgressionService>().IsEndingUnlocked(endingType) };
                instance.endingService.FinalizeRun(instance.run.TimeElapsed, cinematicConfiguration, endingType != EndingTypes.UltimateEnding);
            });
        }
    }
}
