/*
 * Runs the loading screen. It fades in, loads the gameplay scene asynchronously with activation
 * held back, and waits an extra delay that depends on the share of unlocked endings. It then fades
 * out and lets the scene activate. It also applies the last ending's OnLoadScreen skin change.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingDirector : MonoBehaviour
{
    public DOTweenAnimation fadeInAnimation;
    AsyncOperation loadingOperation;
    public float delayAfterLoadComplete = 5f;
    public AnimationCurve loadingDelayProgression;

    IProgressionService progressionService;

    void Start()
    {
        StartCoroutine(LoadingGameplayScene());
        GetComponent<FTUXComponent>().TriggerEvent();
        ApplyPreviousEndSettings();
    }

    private void ApplyPreviousEndSettings()
    {
        // progressionService is assigned here, after the coroutine's first yield. CalculateDelay
        // reads it only after loading, so it is set by then.
        progressionService = Atto.Core.Get<IProgressionService>();
        var heroSkins = Atto.Core.Get<IHeroSkinsService>();
        ISessionService session = Atto.Core.Get<ISessionService>();
        EndingData lastEnding = progressionService.EndingUnlockedInLastRun;
        if (IsValidToSet(session, lastEnding))
        {
            heroSkins.Set(lastEnding.skinToChange);
        }
    }

    private static bool IsValidToSet(ISessionService session, EndingData lastEnding)
    {
        // Skips the skin change when arriving from the gallery scene, once the last ending's
        // initial text is read, or for modes other than OnLoadScreen.
        return Atto.Core.Get<ISceneService>().PreviousScene != "3.Gallery" 
            && !session.IsInitialTextReaded(lastEnding.endingType) 
            && lastEnding.changeSkinMode == ChangeSkinModes.OnLoadScreen;
    }

    IEnumerator LoadingGameplayScene()
    {
        fadeInAnimation.DOPlayForward();
        yield return new WaitForSecondsRealtime(fadeInAnimation.duration);
        loadingOperation = SceneManager.LoadSceneAsync("5.Gameplay");
        loadingOperation.allowSceneActivation = false;
        // While allowSceneActivation is false, Unity holds progress at 0.9 until activation is
        // allowed, so waiting for 1 would never end.
        while(loadingOperation.progress < 0.9f)
        {
            yield return null;
        }
        // Uses scaled time, unlike the fades, which wait in realtime.
        yield return new WaitForSeconds(CalculateDelay());
        fadeInAnimation.DOPlayBackwards();
        yield return new WaitForSecondsRealtime(fadeInAnimation.duration);
        loadingOperation.allowSceneActivation = true;
        while (!loadingOperation.isDone)
        {
            yield return null;
        }
    }

    private float CalculateDelay()
    {
        // Multiplies the curve's value at the unlocked proportion by delayAfterLoadComplete; for
        // example, 0.5 with the default 5 gives 2.5 seconds.
        return loadingDelayProgression.Evaluate(progressionService.EndingsUnlockedProportion) * delayAfterLoadComplete;
    }
}
