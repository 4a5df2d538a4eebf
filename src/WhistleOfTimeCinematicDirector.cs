/*
 * Plays the whistle scene, whose outcome depends on how many respawns the session has used in a
 * row. Below maxUses, the tornado is shown and the gameplay scene loads in the background with
 * activation held back; the camera's exit-transition callback lets it activate. Otherwise the
 * session's respawn is removed, and after the message the black-hole ending is unlocked and
 * loaded. Awake must set tornadoInvoked before SetConfiguration and Start read it. Start applies
 * the last ending's skin change and runs WriteMessage: transition in, typed text, a pause, then
 * transition out.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;

/// <summary>
/// Control how Hero collects the whistle of time, changing scene and loading the gameplay.
/// </summary>
public class WhistleOfTimeCinematicDirector : MonoBehaviour
{
    [SerializeField] private float delayAfterText = 3;
    [SerializeField] private TextMeshProUGUI message;
    [SerializeField] LocalizeString text;
    [SerializeField] private GameObject tornado;

    /// <summary>
    /// With maxUses = 3, a session with 0, 1 or 2 consecutive respawn uses gets the tornado, and 3
    /// or more gets the black-hole ending.
    /// </summary>
    [Title("Black hole")]
    [SerializeField] private int maxUses = 3;
    [SerializeField] private EndingTypes blackHoleEnding;

    private ProCamera2DTransitionsFX cameraTransitions;

    private TextWriter textWriter;
    private WaitForSeconds waitAfterText;
    /// <summary>
    /// Assigned only on the tornado path, in StartLoadingGameplay.
    /// </summary>
    private AsyncOperation loadingOperation;

    private bool tornadoInvoked;

    private IProgressionService progression;
    private ISessionService session;

    private void Awake()
    {
        progression = Atto.Core.Get<IProgressionService>();
        session = Atto.Core.Get<ISessionService>();

        // Must run before SetConfiguration and ApplyPreviousEndSettings, which both branch on
        // tornadoInvoked.
        SetTornadoInvoked();

        cameraTransitions = ProCamera2D.Instance.GameCamera.GetComponent<ProCamera2DTransitionsFX>();
        // The delay is read once here, so later changes to delayAfterText do not affect the pause.
        waitAfterText = new WaitForSeconds(delayAfterText);
        SetConfiguration();

        // Each punctuation mark gets its own timeSpeed entry, and the rule for '.' lists '0' in
        // ignoreRuleIfNext.
        textWriter = new TextWriter(message, new CharWroteRule[] { new CharWroteRule { character = ',', timeSpeed = 2 },
                                                                   new CharWroteRule { character = '?', timeSpeed = 1 },
                                                                   new CharWroteRule { character = '!', timeSpeed = 1 },
                                                                   new CharWroteRule { character = '.', timeSpeed = 1, ignoreRuleIfNext = new List<char>() { '0' }} }, 
                                                                   defaultTextVelocity:15f);
    }

    private void SetConfiguration()
    {
        if (tornadoInvoked) 
        {
            cameraTransitions.OnTransitionExitEnded = () =>
            {
                // While allowSceneActivation is false, Unity holds the async load before
                // activation and isDone stays false. Releasing it here lets the gameplay scene
                // replace this one only after the exit transition ends.
                loadingOperation.allowSceneActivation = true;
            };
        }
        else
        {
            session.RemoveRespawn();
        }
    }

    private void SetTornadoInvoked()
    {
        // For example, 2 consecutive uses with maxUses 3 gives true, and 3 gives false.
        tornadoInvoked = session.RespawnConsecutiveUses < maxUses;
    }

    void Start()
    {
        ApplyPreviousEndSettings();
        StartCoroutine(WriteMessage());
    }

    private void ApplyPreviousEndSettings()
    {
        IHeroSkinsService heroSkinsService = Atto.Core.Get<IHeroSkinsService>();
        // This local fetches the session service again and hides the field of the same name.
        ISessionService session = Atto.Core.Get<ISessionService>();
        EndingData lastEnding = Atto.Core.Get<IProgressionService>().EndingUnlockedInLastRun;

        // The skin changes only when the last run's ending asks for it on the load screen and its
        // initial text has not been read.
        if(session.IsInitialTextReaded(lastEnding.endingType) == false && lastEnding.changeSkinMode == ChangeSkinModes.OnLoadScreen)
        {
            heroSkinsService.Set(lastEnding.skinToChange);
        }

        tornado.SetActive(tornadoInvoked);
    }

    IEnumerator WriteMessage()
    {
        if (tornadoInvoked)
        {
            // Loading starts before the text is typed, so it runs while the message plays.
            StartLoadingGameplay();
        }
        
        cameraTransitions.TransitionEnter();
        yield return textWriter.WriteText(text.LocalizedStringResult, 15f);

        yield return waitAfterText;
        cameraTransitions.TransitionExit();
        
        if(tornadoInvoked)
        {
            // Finishes only after the exit-transition callback set in SetConfiguration allows
            // activation.
            yield return WaitForSceneLoaded();
        }
        else
        {
            // The ending is unlocked before it is loaded.
            progression.UnlockEnding(blackHoleEnding);
            Atto.Core.Get<IEndingService>().LoadEnding(new EndingCinematicConfiguration { ending = blackHoleEnding });
        }
    }

    IEnumerator WaitForSceneLoaded()
    {
        while(loadingOperation.isDone == false) yield return null;
    }

    void StartLoadingGameplay()
    {
        // Loaded by scene name, so "5.Gameplay" must be in the build's scene list.
        loadingOperation = SceneManager.LoadSceneAsync("5.Gameplay");
        loadingOperation.allowSceneActivation = false;
    }


    void Initialize()
    {
        message.text = "";
    }

    /// <summary>
    /// Polls one frame at a time until the load is done, the same loop as WaitForSceneLoaded.
    /// </summary>
    IEnumerator LoadingGameplayScene()
    {
        while (loadingOperation.isDone == false) yield return null;
    }
}
