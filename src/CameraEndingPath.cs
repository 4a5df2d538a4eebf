/*
 * Plays the scripted end-of-game camera tour. Prepare blocks pausing and frees the camera from its
 * targets and limits. Run starts EndingCamera, which walks endingSequenceSteps in order. For each
 * step with a positive seqTime, it snaps the main camera to the step's target, starts DOTween pan
 * and zoom sequences, narrates the chosen variant and waits seqTime. It then fades out through
 * transition events raised on the event service, optionally showing a title card. Awake hides
 * every step target, and each step shows only its own. After the last step the letterbox is
 * restored and the sibling EndLauncher takes over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Atto;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// EndLauncher is required because EndingCamera calls its LaunchEnding after the last step.
/// </summary>
[RequireComponent(typeof(EndLauncher))]
public class CameraEndingPath : MonoBehaviour
{
    public bool activateWithKey;
    /// <summary>
    /// Letterbox range used for the whole ending; the controller's previous range is saved first
    /// and restored at the end.
    /// </summary>
    public Vector2 letterboxAmount;
    public GameObject firstGameobjectActive;
    /// <summary>
    /// Becomes true only after the last step has ended and LaunchEnding has been called.
    /// </summary>
    public bool Complete { get; private set; }

    [VerticalGroup("sequence")]
    public List<EndingSequenceStep> endingSequenceSteps;

    private IEventService events;
    private AudioSource music;
    /// <summary>
    /// Each step kills the previous pan and zoom sequences with completion before replacing them,
    /// so an unfinished tween jumps to its end values instead of fighting the new one.
    /// </summary>
    private Sequence currentPaningSequence;
    private Sequence currentZoomSequence;
    /// <summary>
    /// Used as both Time.timeScale and music pitch, but only in the editor, to run through the
    /// ending faster.
    /// </summary>
    public float boostTime = 2;

    void Awake()
    {
        events = Core.Get<IEventService>();
        music = GetComponent<AudioSource>();
        // Every step target starts hidden so that each scene appears only while its own step is
        // playing.
        DisableScenes();
    }

    public void Prepare()
    {
        GameplayDirector.instance.PauseBlocked = true;
        Hero.instance.PrepareForFinalEnding();
        AmbientManager.instance.DisableAmbientMusic();

        // Removes camera targets and disables rooms and numeric boundaries so the ending's tweens
        // can place the camera anywhere.
        ProCamera2D.Instance.RemoveAllCameraTargets();
        ProCamera2D.Instance.GetComponent<ProCamera2DRooms>().enabled = false;
        ProCamera2D.Instance.GetComponent<ProCamera2DNumericBoundaries>().enabled = false;
        SetBackGround(true);
        firstGameobjectActive.SetActive(true);
    }

    private void DisableScenes()
    {
        for (int i = 0; i < endingSequenceSteps.Count; i++)
        {
            endingSequenceSteps[i].seqTarget.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (running)
        {
            // While the ending runs, the hero is pinned to the camera position every frame and
            // travels along the pan paths with it.
            Hero.instance.transform.position = Camera.main.transform.position;
        }
    }

    /// <summary>
    /// Set by Run and never cleared here, so the ending can start only once.
    /// </summary>
    private bool running = false;

    [Button]
    public void Run()
    {
        // The play-mode check is needed because Run is also an inspector button and can be pressed
        // in edit mode.
        if (Application.isPlaying && !running)
        {
            Core.Get<IHeroSkinsService>()
                .Set(HeroSkinTypes.Normal);
            running = true;
            StartCoroutine(EndingCamera());
        }
    }

    /// <summary>
    /// Picks which entry of a step's narrations array is read; EndNarrativePicker calls this during
    /// play. An index outside the list throws here, while a variant outside narrations only throws
    /// when that step narrates.
    /// </summary>
    public void SetNarrativeVariant(int index, int variant)
    {
        endingSequenceSteps[index].narrationVariant = variant;
    }

    IEnumerator EndingCamera()
    {
        var mainCamera = Camera.main;
        var letterboxController = mainCamera.GetComponent<LetterboxController>();

        float cumulatedTime = 0;

        // Saved so the letterbox range can be put back after the last step.
        var saveLetterBoxAmount = letterboxController.letterboxRange;
        letterboxController.letterboxRange = letterboxAmount;
        letterboxController.Activate(true);
        music.Play();

        if (Application.isEditor)
        {
            music.pitch = boostTime;
            Time.timeScale = boostTime;
        }

        for (int i = 0; i < endingSequenceSteps.Count; i++)
        {
            var currentStep = endingSequenceSteps[i];
            cumulatedTime += currentStep.seqTime + currentStep.narrativeTime + letterboxController.animationTime;
            currentStep.active = true;

            // A step whose seqTime is zero or less is skipped entirely: there is no camera move,
            // narration or fade.
            if (currentStep.seqTime > 0 && currentStep.active)
            {
                // With no target, the camera position, zoom, tweens and background stay as the
                // previous step left them.
                if (currentStep.seqTarget != null)
                {
                    currentStep.seqTarget.gameObject.SetActive(true);
                    // The order matters: the camera is snapped to the target and zoom first, so
                    // the pan and zoom tweens start from there.
                    MoveCamera(mainCamera, currentStep);
                    MoveOrthosize(mainCamera, currentStep);
                    DoPan(mainCamera, currentStep);
                    DoZoom(mainCamera, currentStep);
                    SetBackGround(currentStep.setDarkBg);
                }

                // Cleared by the fade callbacks; WaitUntil polls it so the coroutine can wait on
                // transitions that finish asynchronously.
                bool waitTextPaused = true;

                // The first step narrates immediately. Later steps follow a fade-out, so they wait
                // for the enter transition to finish before narrating.
                if (i > 0)
                {
                    FadeIn(() =>
                    {
                        waitTextPaused = false;
                        EndGameNarrativeManager.Narrate(currentStep
                            .narrations[currentStep.narrationVariant]);
                    });
                    yield return new WaitUntil(() => waitTextPaused == false);
                }
                else
                {
                    EndGameNarrativeManager.Narrate(currentStep
                        .narrations[currentStep.narrationVariant]);
                }

                // The scene holds for seqTime while its pan and zoom tweens run alongside.
                yield return new WaitForSeconds(currentStep.seqTime);
                EndGameNarrativeManager.Vanish();

                FadeOut();
                waitTextPaused = true;

                // When the exit transition ends, the scene is hidden. Without a title card the
                // flag clears immediately; otherwise the title is shown for narrativeTime.
                FadeOut(() =>
                {
                    currentStep.seqTarget.gameObject.SetActive(false);

                    if (currentStep.useNarrativeMessage)
                    {
                        EndGameTitleManager.ShowTitle(currentStep.narrativeMessage, currentStep.narrativeTime);
                    }
                    else
                    {
                        waitTextPaused = false;
                    }
                });

                // With a title card the flag is cleared here after narrativeTime, whether or not
                // the fade has ended. For example, with narrativeTime 3 the next step starts 3
                // seconds after the fade-out is requested.
                if (currentStep.useNarrativeMessage)
                {
                    yield return new WaitForSeconds(currentStep.narrativeTime);
                    waitTextPaused = false;
                }

                yield return new WaitUntil(() => waitTextPaused == false);
            }
        }


        letterboxController.letterboxRange = saveLetterBoxAmount;
        letterboxController.Deactivate();

        // EndLauncher is called before Complete is set, so anything polling Complete sees it only
        // after the hand-over.
        GetComponent<EndLauncher>().LaunchEnding();
        Complete = true;
    }

    private void SetBackGround(bool dark)
    {
        if (dark)
        {
            DarkBgController.instance.SetDarkBg();
        }
        else
        {
            DarkBgController.instance.SetLightBg();
        }
    }

    private void DoPan(Camera mainCamera, EndingSequenceStep currentStep)
    {
        currentPaningSequence.Kill(true);
        currentPaningSequence = DOTween.Sequence();

        // panDelay holds the camera still before the first leg begins.
        currentPaningSequence.AppendInterval(currentStep.panDelay);

        for (int i = 0; i < currentStep.panningTo.Length; i++)
        {
            var panningTo = currentStep.panningTo[i];
            // Empty legs are skipped along with their time, so they add no delay.
            if (panningTo.path == null || panningTo.path.Length == 0) continue;

            // Legs play one after another; each leg's time covers its whole path, not each
            // waypoint.
            currentPaningSequence.Append(mainCamera.transform.DOPath
                    (GetCameratPositions(mainCamera, panningTo.path), panningTo.time)
                .SetEase(panningTo.ease));
        }
    }

    Vector3[] GetCameratPositions(Camera mainCamera, Transform[] path)
    {
        var cameraPosition = new Vector3[path.Length];
        for (int i = 0; i < path.Length; i++)
        {
            cameraPosition[i] = GetCameratPosition(mainCamera, path[i]);
        }

        return cameraPosition;
    }

    void DoZoom(Camera mainCamera, EndingSequenceStep currentStep)
    {
        currentZoomSequence.Kill(true);
        currentZoomSequence = DOTween.Sequence();

        currentZoomSequence.AppendInterval(currentStep.zoomDelay);

        for (int i = 0; i < currentStep.zoomTo.Length; i++)
        {
            var zoomTo = currentStep.zoomTo[i];
            // A negative target skips the leg and its time.
            if (zoomTo.target < 0) continue;

            currentZoomSequence
                .Append(mainCamera.DOOrthoSize(zoomTo.target, zoomTo.time)
                    .SetEase(zoomTo.ease));
        }
    }

    /// <summary>
    /// Keeps the camera's own z so only x and y move; for example, a target at (3, 4, 0) with the
    /// camera at z -10 gives (3, 4, -10).
    /// </summary>
    Vector3 GetCameratPosition(Camera mainCamera, Transform target)
    {
        return new Vector3(
            target.position.x,
            target.position.y,
            mainCamera.transform.position.z);
    }

    private void MoveOrthosize(Camera mainCamera, EndingSequenceStep currentStep)
    {
        // A seqZoom of zero or less, with a default of -1, keeps the current orthographic size.
        if (currentStep.seqZoom > 0)
        {
            mainCamera.orthographicSize = currentStep.seqZoom;
        }
    }

    private void MoveCamera(Camera mainCamera, EndingSequenceStep currentStep)
    {
        mainCamera.transform.position = GetCameratPosition(mainCamera, currentStep.seqTarget);
    }

    /// <summary>
    /// Editor preview: a cyan box shows each step's starting view, white lines follow the pan
    /// paths, red boxes show every zoom target at each waypoint, and yellow lines link consecutive
    /// step targets.
    /// </summary>
    private void OnDrawGizmos()
    {
        for (int j = 0; j < endingSequenceSteps.Count; j++)
        {
            EndingSequenceStep item = endingSequenceSteps[j];
            Vector3 center = item.seqTarget.transform.position;
            float height = item.seqZoom;

            Gizmos.color = Color.cyan;
            DrawZoom(center, ref height);

            Vector3 previousPosition = center;
            Gizmos.color = Color.white;
            for (int i = 0; i < item.panningTo.Length; i++)
            {
                var path = item.panningTo[i].path;
                // This uses break, so an empty leg also hides the step's remaining legs in the
                // preview.
                if (path == null || path.Length == 0) break;

                for (int k = 0; k < path.Length; k++)
                {
                    if (path[k] == null) break;

                    if (k == 0)
                        Gizmos.DrawLine(previousPosition, path[k].position);
                    else
                        Gizmos.DrawLine(path[k - 1].position, path[k].position);

                    Gizmos.color = Color.red;
                    for (int l = 0; l < item.zoomTo.Length; l++)
                    {
                        height = item.zoomTo[l].target;
                        DrawZoom(path[k].position, ref height);
                    }
                }

                // The next leg's first line starts from this leg's last waypoint.
                previousPosition = path[path.Length - 1].position;
            }
        }


        Gizmos.color = Color.yellow;
        if (endingSequenceSteps.Count < 2) return;

        for (int i = 1; i < endingSequenceSteps.Count; i++)
        {
            var nextStep = endingSequenceSteps[i];
            var currentStep = endingSequenceSteps[i - 1];

            if (currentStep.seqTarget == null || nextStep.seqTarget == null) continue;

            Gizmos.DrawLine(currentStep.seqTarget.position, nextStep.seqTarget.position);
        }
    }

    private void DrawZoom(Vector3 center, ref float height)
    {
        // -1 is drawn as size 5 and written back through ref. Height is half the view height and
        // width assumes 16:9, so size 5 draws a 17.8 by 10 box.
        if (height == -1) height = 5f;

        var width = height * 16 / 9;
        Gizmos.DrawLine(center + new Vector3(-width, height), center + new Vector3(width, height));
        Gizmos.DrawLine(center + new Vector3(width, height), center + new Vector3(width, -height));
        Gizmos.DrawLine(center + new Vector3(width, -height), center + new Vector3(-width, -height));
        Gizmos.DrawLine(center + new Vector3(-width, -height), center + new Vector3(-width, height));
    }

    /// <summary>
    /// The callback runs only when the handler invokes OnTransitionExitEnded; the coroutine's
    /// WaitUntil depends on that.
    /// </summary>
    private void FadeOut(Action OnFadeComplete = null)
    {
        events.Trigger(new E_CameraTransitionExit()
        {
            OnTransitionExitEnded = () => { OnFadeComplete?.Invoke(); }
        });
    }

    private void FadeIn(Action OnFadeComplete = null)
    {
        events.Trigger(new E_CameraTransitionEnter()
        {
            OnTransitionEnterEnded = () => { OnFadeComplete?.Invoke(); }
        });
    }

    [VerticalGroup("sequence")]
    [Button]
    void ToggleAllSequences()
    {
        // Every step takes the opposite of the first step's flag, so mixed states become uniform.
        var active = !endingSequenceSteps[0].active;
        foreach (var endingSequenceStep in endingSequenceSteps)
        {
            endingSequenceStep.active = active;
        }
    }
}

/// <summary>
/// Inspector data for one scene of the ending; the Odin group attributes only lay out the
/// inspector.
/// </summary>
[Serializable]
public class EndingSequenceStep
{
    [FoldoutGroup("$seqTarget")] public bool active = true;
    [FoldoutGroup("$seqTarget/Pan and zoom")] [HorizontalGroup("$seqTarget/Pan and zoom/Pan&zoom")]
    [VerticalGroup("$seqTarget/Pan and zoom/Pan&zoom/Pan")]
    public float panDelay;

    [VerticalGroup("$seqTarget/Pan and zoom/Pan&zoom/Zoom")]
    public float zoomDelay;

    [HorizontalGroup("$seqTarget/Narrative text at the end/Narrative")] [ShowIf("useNarrativeMessage", true)]
    public float narrativeTime;

    [FoldoutGroup("$seqTarget/Narrative text at the end")] [ShowIf("useNarrativeMessage", true)]
    public LocalizedString narrativeMessage;

    /// <summary>
    /// Hold time in seconds; zero or less skips the step.
    /// </summary>
    [HorizontalGroup("$seqTarget/Time")] public float seqTime = 1;
    [HorizontalGroup("$seqTarget/Target")] public Transform seqTarget;
    [HorizontalGroup("$seqTarget/Time")] public bool setDarkBg;

    [VerticalGroup("$seqTarget/Pan and zoom/Pan&zoom/Pan")]
    public PanSecuenceStep[] panningTo = new PanSecuenceStep[0];

    [HorizontalGroup("$seqTarget/Target")] public float seqZoom = -1;

    [VerticalGroup("$seqTarget/Pan and zoom/Pan&zoom/Zoom")]
    public ZoomSecuenceStep[] zoomTo = new ZoomSecuenceStep[0];

    [FoldoutGroup("$seqTarget/Narrative text at the end")] [HorizontalGroup("$seqTarget/Narrative text at the end/Narrative")]
    public bool useNarrativeMessage;

    [HorizontalGroup("$seqTarget/Narration")]
    public LocalizedString [] narrations;

    [HorizontalGroup("$seqTarget/Narration")]
    public int narrationVariant = 0;
}

[Serializable]
public class PanSecuenceStep
{
    public float time;
    public Transform[] path = new Transform[0];
    public Ease ease = Ease.OutQuad;
}

[Serializable]
public class ZoomSecuenceStep
{
    /// <summary>
    /// Orthographic size to tween to; a negative value skips this leg.
    /// </summary>
    public float target;
    public float time;
    public Ease ease = Ease.OutQuad;
}
