/*
 * Runs the title screen as a state machine with four states. WaitForPlayerStart shows "press
 * start"; any key goes to SelectSaveFile and Cancel goes to Quit. SelectSaveFile shows the logo
 * and the save panel; Cancel closes options or goes back. OnSaveSlotSelected moves to
 * LoadingSaveFile, which starts the game once the camera exit transition ends. Quit fades to black
 * and exits. The options button turns off the canvas group's input, and the E_OnOptionsClosed
 * event turns it back on and reselects the button.
 */
using Atto;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening.Core;
using UnityEngine.EventSystems;

public class TitleDirector : MonoBehaviour
{
    public Image fader;
    public Button optionsButton;
    public CanvasGroup canvasGroup;
    public GameObject pressStartText;
    public DOTweenAnimation logoTween;
    public DOTweenAnimation savePanelTween;
    public AudioClip startPressedSound;
    
    private IOptionsService optionsService;

    /// <summary>
    /// Each state is registered with enter and update callbacks; Update forwards every frame to the
    /// machine.
    /// </summary>
    StateMachine<TitleStates> titleStateMachine;
    SaveSlotController[] saveSlots;
    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        optionsService = Core.Get<IOptionsService>();

        optionsButton.onClick.AddListener(
            () =>
            {
                optionsService.DisplayOptions();
                SetCanvasGroupActive(false);
            }
        );
        Core.Get<IEventService>().Suscribe<E_OnOptionsClosed>(gameObject, OnOptionsClosed);

        titleStateMachine = new StateMachine<TitleStates>();
        titleStateMachine.AddState(TitleStates.WaitForPlayerStart, WaitForPlayerStart_Enter, WaitForPlayerStart_Update);
        titleStateMachine.AddState(TitleStates.SelectSaveFile, SelectSaveFile_Enter, SelectSaveFile_Update);
        titleStateMachine.AddState(TitleStates.LoadingSaveFile, LoadingSaveFile_Enter);
        titleStateMachine.AddState(TitleStates.Quit, Quit_Enter);
        titleStateMachine.CurrentState = TitleStates.WaitForPlayerStart;

        // Collected once at Start. FindObjectsOfType skips inactive objects, so only slots active
        // at that moment are included.
        saveSlots = GameObject.FindObjectsOfType<SaveSlotController>();

        // The fader starts fully opaque and fades to clear over 0.5 seconds.
        fader.color = new Color(fader.color.r, fader.color.g, fader.color.b, 1);
        fader.DOFade(0, 0.5f);
    }

    void Update()
    {
        titleStateMachine.Update();
    }

    private void OnOptionsClosed(E_OnOptionsClosed obj)
    {
        this.StartCoroutine(SelectOptionsButton());
        SetCanvasGroupActive(true);
    }

    /// <summary>
    /// Selection is cleared, and the options button is selected again only on the next frame.
    /// </summary>
    private IEnumerator SelectOptionsButton()
    {
        EventSystem.current.SetSelectedGameObject(null);
        // Espera un frame:
        yield return null; 
        optionsButton.Select();
    }

    void SetCanvasGroupActive(bool active)
    {
        // Input is turned off without touching alpha, so the title stays visible behind the
        // options.
        canvasGroup.interactable = active;
        canvasGroup.blocksRaycasts = active;
    }

    /// <summary>
    /// Acts only in SelectSaveFile, so further slot clicks while loading are ignored. Only
    /// interactable is cleared here; raycasts stay blocked.
    /// </summary>
    public void OnSaveSlotSelected()
    {
        if (titleStateMachine.CurrentState == TitleStates.SelectSaveFile)
        {
            titleStateMachine.CurrentState = TitleStates.LoadingSaveFile;
            canvasGroup.interactable = false;
        }
    }

    void WaitForPlayerStart_Enter()
    {
        // Plays in reverse of SelectSaveFile_Enter: the save panel closes, the logo follows 0.125
        // seconds later, and the prompt reappears 0.25 seconds after that.
        DOTween.Sequence()
        .AppendCallback(() => savePanelTween.DOPlayBackwards())
        .AppendInterval(.125f)
        .AppendCallback(() => logoTween.DOPlayBackwards())
        .AppendInterval(.25f)
        .AppendCallback(()=> pressStartText.SetActive(true));
    }

    void WaitForPlayerStart_Update()
    {
        // Time.time counts from the start of the game, not from entering this state, so this gate
        // only covers the first quarter second after launch.
        if (Time.time > 0.25f)
        {
            // Cancel is checked first and returns, so a Cancel press quits instead of also
            // counting as "any key".
            if (Input.GetButtonDown("Cancel"))
            {
                titleStateMachine.CurrentState = TitleStates.Quit;
                return;
            }
            if (Input.anyKeyDown)
            {
                titleStateMachine.CurrentState = TitleStates.SelectSaveFile;
            }
        }
    }

    void SelectSaveFile_Enter()
    {
        if (startPressedSound != null)
        {
            audioSource.clip = startPressedSound;
            audioSource.Play();
        }
            
        DOTween.Sequence()
        .AppendCallback(() => pressStartText.SetActive(false))
        .AppendCallback(() => logoTween.DOPlayForward())
        .AppendInterval(.125f)
        .AppendCallback(() => savePanelTween.DOPlayForward());
        
        // Selects the slot whose displayed number is 1 so keyboard or gamepad navigation has a
        // starting point; if several match, the last one selected keeps the focus.
        foreach (var saveSlot in saveSlots)
        {
            if (saveSlot.GetDisplaySlotNumber() == 1)
            {
                saveSlot.GetComponent<Button>().Select();
            }
        }
    }
    
    void SelectSaveFile_Update()
    {
        if (Time.time > 0.25f)
        {
            if (Input.GetButtonDown("Cancel"))
            {
                // While options are open, Cancel only closes them; it returns to the start prompt
                // only when they are closed.
                if (optionsService.IsMenuDisplayed)
                {
                    optionsService.HideOptions();
                }
                else
                {
                    titleStateMachine.CurrentState = TitleStates.WaitForPlayerStart;
                }
                return;
            }
        }
    }

    void LoadingSaveFile_Enter()
    {
        // StartGame is deferred to the transition's end callback so the scene changes only after
        // the exit transition has played.
        Core.Get<IEventService>().Trigger<E_CameraTransitionExit>(new E_CameraTransitionExit
        {
            OnTransitionExitEnded = () => Core.Get<ISceneService>().StartGame()
        });
        
    }

    void Quit_Enter()
    {
        // Quits only after the 0.5-second fade to black; Application.Quit has no effect inside the
        // editor.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(fader.DOFade(1, 0.5f));
        sequence.AppendCallback(() =>Application.Quit());
    }
}
