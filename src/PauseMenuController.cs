/*
 * Opens and closes the pause popup, pausing the run's Chronometer, the hero and the music low-pass
 * filter, and raising E_OnGamePaused or E_OnGameUnpaused. TogglePause works as a back action: it
 * first closes the options menu, then the hint list, and only then toggles the pause itself. Setup
 * must supply the Chronometer before the first Pause, since pausing calls it. Opening options or
 * hints disables the popup's CanvasGroup, and closing options re-enables it and re-selects the
 * button. The tweens use SetUpdate(true) so they run independently of Time.timeScale.
 */
using Atto;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using System.Collections;

/// <summary>
/// Controller for the pause menu. Handles sections such as the Chronometer.
/// </summary>
public class PauseMenuController : MonoBehaviour
{
    private const string MAIN_MENU_SCENE = "MainMenu";
    private EventSystem unityEventSystem;

    #region Inspector

    [SerializeField, Title("Animation")]
    float animationEnterTime = 0.5f;

    [SerializeField]
    float animationExitTime = 0.3f;

    [SerializeField, Title("Menus")]
    private PauseProgressionInfoController progressionController;

    [SerializeField]
    private MinimapController minimap;

    [SerializeField]
    private Image background;

    [SerializeField]
    private Transform popup;

    [SerializeField]
    private GameObject pauseMenu;

    [SerializeField]
    private HintList hintList;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private GameObject mapSection;

    [SerializeField]
    private RawImage rawMapImage;

    [SerializeField, Title("Buttons")]
    private Button continuePlayingButton;

    [SerializeField]
    private Button exitButton;

    [SerializeField]
    private Button hintsButton;

    [SerializeField]
    private Button optionsButton;

    #endregion

    /// <summary>
    /// Set on the first pause after forcing a canvas update, so that update happens only once.
    /// </summary>
    bool initialized = false;
    Chronometer run;
    IOptionsService optionsService;
    IEventService events;

    /// <summary>
    /// Set at once by Pause, even while the hide animation is still running.
    /// </summary>
    public bool Paused { get; set; }

    public EventSystem UnityEventSystem
    {
        get
        {
            return unityEventSystem;
        }
    }

    void Awake()
    {
        optionsService = Core.Get<IOptionsService>();
        events = Core.Get<IEventService>();
        unityEventSystem = EventSystem.current;
        // Starts the background fully transparent; SetUpdate(true) lets the fade run even when
        // time is scaled to zero.
        background
            .DOFade(0, 0.01F)
            .SetUpdate(true);
        // A menu left active in the scene is switched off, and its popup scaled to zero, before
        // play.
        if (pauseMenu.activeSelf)
            ToggleMenu();

        AddListeners();
    }

    void Start()
    {
        hintList.Setup();
    }

    void AddListeners()
    {
        continuePlayingButton.onClick.AddListener(() => Pause(false));
        // Shares the same event object, so clicking the menu's own Button resumes like the
        // continue button, and any listener added to one applies to both.
        pauseMenu.GetComponent<Button>().onClick = continuePlayingButton.onClick;
        
        exitButton.onClick.AddListener(() => EndGame());
        optionsButton.onClick.AddListener(() =>
        {
            optionsService.DisplayOptions();
            SetCanvasGroupActive(false);
        });
        hintsButton.onClick.AddListener(() =>
        {
            hintList.ShowHintsMenu();
            SetCanvasGroupActive(false);
        });

        Core.Get<IEventService>().Suscribe<E_OnOptionsClosed>(pauseMenu, OnOptionsClosed);
    }

    void OnOptionsClosed(E_OnOptionsClosed obj)
    {
        SetCanvasGroupActive(true);
        StartCoroutine(SelectButton(optionsButton));    
    }

    private void SetCanvasGroupActive(bool active)
    {
        canvasGroup.interactable = active;
        canvasGroup.blocksRaycasts = active;
    }

    public void Setup(Chronometer run)
    {
        this.run = run;
    }

    public void TogglePause()
    {
        // Options are checked first, then the hint list, so one press closes only the topmost
        // layer.
        if(optionsService != null && optionsService.IsMenuDisplayed)
        {
            optionsService.HideOptions();
            optionsButton.Select();
        }
        else if(hintList.gameObject.activeSelf)
        {
            hintList.gameObject.SetActive(false);
            hintsButton.Select();
            SetCanvasGroupActive(true);
        }
        else
        {
            Pause(!pauseMenu.activeSelf);
        }
    }

    public void Pause(bool state = true)
    {
        Show(state);
        PauseChronometer(state);
        Paused = state;
        MusicDirector.LowPassFilter(state);

        if (state)
        {
            // Forces layout on the first pause so rects such as the minimap's have real sizes
            // before the refresh places markers.
            RefreshRectTransformsIfNotInitialized();
            RefreshComponents();
            events.Trigger<E_OnGamePaused>();
        } 
        else
        {
            events.Trigger<E_OnGameUnpaused>();
        }
    }

    void RefreshRectTransformsIfNotInitialized()
    {
        if (!initialized)
        {
            Canvas.ForceUpdateCanvases();
            initialized = true;
        }
    }

    void RefreshComponents()
    {
        progressionController.Refresh();
        minimap.Refresh();
    }

    void PauseChronometer(bool state)
    {
        if (state)
            run.Pause();
        else
            run.Continue();
    }

    void Show(bool state = true)
    {
        if (state)
            ShowPopup();
        else
            HidePopup();
    }

    void ShowPopup()
    {
        // The map section appears only when the hero holds the Map item.
        mapSection.SetActive(Hero.instance.HasItem(ItemTypes.Map));
        rawMapImage.texture = MinimapManager.instance.minimapTexture;

        SetObjectsToPause(true);
        exitButton.interactable = true;
        popup.DOScale(Vector3.one, animationEnterTime)
            .SetUpdate(true)
            .SetEase(Ease.OutBack);

        background
            .DOFade(0.8f, animationEnterTime * 0.5f)
            .SetUpdate(true);

        StartCoroutine(SelectButton(continuePlayingButton));
    }

    /// <summary>
    /// Clears the selection and selects the button on the next frame rather than at once.
    /// </summary>
    IEnumerator SelectButton(Button button)
    {
        unityEventSystem.SetSelectedGameObject(null);
        yield return null;
        button.Select();
    }

    void HidePopup()
    {
        background
            .DOFade(0, animationExitTime * 0.5f)
            .SetUpdate(true);
        // The pause menu is deactivated and the hero unpaused only when the shrink tween ends, so
        // both stay paused through the exit animation.
        popup.DOScale(Vector3.zero, animationExitTime)
            .SetUpdate(true)
            .OnComplete(() => SetObjectsToPause(false));
    }

    void SetObjectsToPause(bool state)
    {
        pauseMenu.SetActive(state);
        Hero.instance.Pause(state);
    }

    void EndGame()
    {
        // Unpauses first so the chronometer continues and the unpause event fires before
        // GameplayDirector ends the game.
        Pause(false);
        GameplayDirector.EndGame();
    }

    /// <summary>
    /// Inspector button that flips the menu's visibility at once, without tweens, chronometer or
    /// events.
    /// </summary>
    [Button]
    void ToggleMenu()
    {
        if(pauseMenu.activeSelf)
        {
            pauseMenu.SetActive(false);
            popup.localScale = Vector3.zero;
            mapSection.SetActive(false);
        }
        else
        {
            pauseMenu.SetActive(true);
            popup.localScale = Vector3.one;
            mapSection.SetActive(true);
        }
    }
}
