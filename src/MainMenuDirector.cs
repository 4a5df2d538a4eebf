/*
 * Drives the gallery menu scene. The right panel is enabled only when the scene is not
 * gallery-only, and Play starts gameplay through a camera exit transition. Submit plays the
 * gallery's ending, and Cancel closes menus or returns to the title. A single transitioning flag
 * keeps either scene change from starting twice. The scene also applies the last ending's
 * OnLoadScreen skin change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainMenuDirector : MonoBehaviour
{
    public Button playButton;
    [SerializeField] FTUXComponent FTUXGalleryLoaded;
    [SerializeField] FTUXComponent FTUXPressPlayInGallery;
    [Header("Interactable references")]
    [SerializeField] GameObject rightPanel;
    [SerializeField] CharactersPanelController charactersPanel;
    IOptionsService optionsService;
    bool transitioning;
    bool interactable;
    static MainMenuDirector instance;

    private void Awake()
    {
        instance = this;
        optionsService = Atto.Core.Get<IOptionsService>();
        playButton.Select();
    }
    void Start()
    {
        interactable = !Atto.Core.Get<ISceneService>().GalleryOnlyView;
        rightPanel.SetActive(interactable);
        playButton.onClick.AddListener(() =>
        {
            Play();
        });
        FTUXGalleryLoaded.TriggerEvent();
        ApplyPreviousEndSettings();
    }

    /// <summary>
    /// Does nothing when no menu director exists, since OnDestroy clears instance.
    /// </summary>
    public static void PlayGame()
    {
        instance?.Play();
    }

    /// <summary>
    /// Acts only once, because after transitioning is set both Play and Cancel's return to title do
    /// nothing.
    /// </summary>
    public void Play()
    {
        if (!transitioning)
        {
            transitioning = true;
            FTUXPressPlayInGallery.TriggerEvent();
            Atto.Core.Get<IEventService>().Trigger(new E_CameraTransitionExit { OnTransitionExitEnded = ()=> {
                Atto.Core.Get<ISceneService>().GoToGamePlay();
            } });
        }
    }

    public void Exit()
    {
        Application.Quit();
    }

    void Update()
    {
        if (Input.GetButtonDown("Submit"))
        {
            // Runs on any Submit press, regardless of interactable or transitioning.
            GameObject.FindObjectOfType<GalleryController>().PlayEnding();
        }
        if (Input.GetButtonDown("Cancel") && interactable)
        {
            // Cancel closes the innermost layer first: options, then the characters panel, then a
            // return to the title. It is ignored when the scene is gallery-only.
            if(optionsService.IsMenuDisplayed)
            {
                optionsService.HideOptions();
            }
            else if(charactersPanel.Visible)
            {
                 charactersPanel.Hide();
            }
            else if (!transitioning)
            {
                transitioning = true;
                Atto.Core.Get<IEventService>().Trigger(new E_CameraTransitionExit { OnTransitionExitEnded = () => {
                    Atto.Core.Get<ISceneService>().GoToTitle();
                } });
            }
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    void ApplyPreviousEndSettings()
    {
        var progressionService = Atto.Core.Get<IProgressionService>();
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
        // Unlike the loading screen, this requires at least one recorded run instead of checking
        // the previous scene.
        return session.Runs > 0 && !session.IsInitialTextReaded(lastEnding.endingType) && lastEnding.changeSkinMode == ChangeSkinModes.OnLoadScreen;
    }
}
