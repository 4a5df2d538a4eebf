/*
 * Drives the endings gallery. In Start it shows the unlocked/total count and fills the grid
 * through the EndingsGridController, and cells added with AddCellToSequence join one shared reveal
 * sequence at staggered times. Selecting a cell stores the ending and its status, decides whether
 * it can be played, scrolls to it and rebuilds the title and hint panel. The panel is also rebuilt
 * when the language changes. While the options or characters panel is open, the gallery's canvas
 * group takes no input. In gallery-only view the gallery takes no input, and the game starts a set
 * delay after the reveal sequence completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GalleryController : MonoBehaviour
{
    /// <summary>
    /// The message is used as a format string: {0} receives the unlocked count and {1} receives the
    /// total.
    /// </summary>
    [InfoBox("Use {0} for number of endings unlocked and {1} for total endings")]
    [SerializeField] private string endingsCountMessage = "{0}/{1}";
    /// <summary>
    /// The gap between the start times of consecutive cell reveals.
    /// </summary>
    [SerializeField] private float timeBetweenFrameFalling = 1f;
    [SerializeField] private float delayPlayWhenNoInteractable = 1.5f;
    /// <summary>
    /// Shown instead of a title or hint that the cell's status does not allow.
    /// </summary>
    [SerializeField] private string lockedMessage = "???";

    [Title("Header")]
    [SerializeField] private TextMeshProUGUI endingsUnlockedText;
    [SerializeField] private Button optionsButton;
    [SerializeField] private Button charactersButton;
    [SerializeField] private CharactersPanelController characterPanel;

    [Title("Endings grid")]
    [SerializeField] private TextMeshProUGUI endingTitle;

    [SerializeField] private TextMeshProUGUI endingHint;

    [SerializeField] private EndingsGridController scrollController;

    [Title("Description panel")]
    [SerializeField] private LocalizedString endingTitleBase;
    [SerializeField] private LocalizedString endingHintBase;
    [SerializeField] private LocalizedString comingSoonMessage;
    
    [Title("Characers Panel")]
    [SerializeField] private CharactersPanelController charactersPanel;
    
    private IProgressionService progression;
    private IEndingService endingService;
    private IOptionsService optionsService;
    private ISessionService session;
    private ILocalizationService localization;

    /// <summary>
    /// Holds None unless the selected ending is Unlocked, and PlayEnding does nothing while it is
    /// None.
    /// </summary>
    private EndingTypes endingToPlay;
    private EndingData endingSelected;
    private CellStatus statusSelected;
    private PitchTester pitchTester;

    private CanvasGroup canvasGroup;
    private Sequence endingsUnlockedSequence;
    /// <summary>
    /// Once set, later PlayEnding calls are ignored, so an ending loads at most once.
    /// </summary>
    private bool playingEnding;

    /// <summary>
    /// Counts the cells queued so far; each new cell starts counter × timeBetweenFrameFalling
    /// seconds into the sequence.
    /// </summary>
    private int endingsUnlockedCounter;
    /// <summary>
    /// Kept in a field so OnDestroy can remove the same delegate it added.
    /// </summary>
    private Action localizeHandler;

    [Title("Colors")]
    public Color lockedColor;

    public Color unlockedColor;
    public Color soonColor;

    private void Awake()
    {
        progression = Atto.Core.Get<IProgressionService>();
        endingService = Atto.Core.Get<IEndingService>();
        optionsService = Atto.Core.Get<IOptionsService>();
        session = Atto.Core.Get<ISessionService>();
        localization = Atto.Core.Get<ILocalizationService>();
        pitchTester = GetComponent<PitchTester>();

        canvasGroup = GetComponent<CanvasGroup>();
        
        scrollController.Setup(this);
        AddButtonListeners();

        // Passing true makes the selected ending reload its strings before the panel is rebuilt.
        localizeHandler = () => { RefreshEndingPanel(true); };
        localization.onLocalizeEvent += localizeHandler;

        if(Atto.Core.Get<ISceneService>().GalleryOnlyView)
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            group.interactable = false;
            group.blocksRaycasts = false;
        }
    }

    private void Start()
    {
        var endings = progression.GetAllEndings();

        // For example, 3 unlocked out of 12 with the default format gives "3/12".
        endingsUnlockedText.text =
            string.Format(endingsCountMessage, progression.UnlockedEndingsCount, endings.Count);

        endingTitle.text = "";
        endingHint.text = "";

        // Created before the grid is filled, so AddCellToSequence has a sequence to insert into if
        // it is called during the fill.
        endingsUnlockedSequence = DOTween.Sequence();
        scrollController.FillEndingsGrid(endings);

        endingsUnlockedSequence.OnComplete(() =>
        {
            if(Atto.Core.Get<ISceneService>().GalleryOnlyView)
            {
                // PlayGame runs delayPlayWhenNoInteractable seconds after the last reveal
                // finishes.
                DOTween.Sequence()
                    .InsertCallback(delayPlayWhenNoInteractable, ()=>
                    {
                        MainMenuDirector.PlayGame();
                    });
            }
        });
    }

    private void OnDestroy()
    {
        localization.onLocalizeEvent -= localizeHandler;
    }

    private void AddButtonListeners()
    {
        // Opening options or characters blocks gallery input until OnOptionsClosed or the
        // characters panel's onHide turns it back on.
        optionsButton.onClick.AddListener(() =>
        {
            optionsService.DisplayOptions();
            SetCanvasGroupActive(false);
        });

        charactersButton.onClick.AddListener(() =>
        {
            characterPanel.Display();
            SetCanvasGroupActive(false);
        });

        charactersPanel.onHide += () =>
        {
            SetCanvasGroupActive(true);
            charactersButton.Select();
        };
        
        Atto.Core.Get<IEventService>().Suscribe<E_OnOptionsClosed>(gameObject, OnOptionsClosed);
    }

    public void AddCellToSequence(EndingCellController cell)
    {
        // With a 1 s spacing, the third cell (counter 2) starts its reveal at 2 s.
        endingsUnlockedSequence.Insert(endingsUnlockedCounter * timeBetweenFrameFalling, ScrollToEnding(cell));
        endingsUnlockedCounter++;
    }

    private Sequence ScrollToEnding(EndingCellController cell)
    {
        var ending = cell.Ending;
        
        // The cell is hidden and its ending marked discovered as soon as it is queued. Its scroll
        // starts 0.5 s after its slot, and the emphasis and sound play when the scroll completes.
        cell.Hide();
        session.SetDiscovered(ending);
        return DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
        {
            scrollController.MoveToEnding(ending).OnComplete(() =>
            {
                cell.Emphasize();
                pitchTester.PlayPitch();
            });
        });
    }

    public void SelectEnding(EndingData ending, CellStatus cellStatus)
    {
        SetSelectedState(ending, cellStatus);
        SetEndingToPlay();

        scrollController.MoveToEnding(ending.endingType);
        RefreshEndingPanel();
    }

    public void DeselectEnding()
    {
        endingToPlay = EndingTypes.None;
    }

    private void SetSelectedState(EndingData ending, CellStatus status)
    {
        endingSelected = ending;
        statusSelected = status;
    }

    /// <summary>
    /// Does nothing until an ending has been selected.
    /// </summary>
    private void RefreshEndingPanel(bool refreshStrings = false)
    {
        if (endingSelected != null)
        {
            if (refreshStrings)
            {
                endingSelected.ForceRefreshStrings();
            }
            
            SetEndingData();
            SetEndingTitleColor();
        }
    }
    
    
    private void SetEndingTitleColor()
    {
        // Locked and Hint use lockedColor, ComingSoon uses soonColor, and any other status uses
        // unlockedColor.
        endingTitle.color = (statusSelected == CellStatus.Locked || statusSelected == CellStatus.Hint) ? 
            lockedColor : (statusSelected == CellStatus.ComingSoon ? soonColor : unlockedColor);
    }

    private void SetEndingData()
    {
        var endingNumber = progression.GetEndingNumber(endingSelected.endingType);

        var title = GetEndingTitleText(endingSelected.Title, statusSelected);
        var hint = GetEndingHintText(endingSelected.Hint, statusSelected);

        // The localized base text is a format string: {0} is the ending number and {1} is the
        // title chosen for the status.
        endingTitle.text = string.Format(endingTitleBase.ToString(), endingNumber, title);
        endingHint.text = string.Format(endingHintBase.ToString(), hint);
    }

    private string GetEndingHintText(string hintText, CellStatus cellStatus)
    {
        // The real hint is shown only for Unlocked and Hint cells.
        if (cellStatus == CellStatus.Unlocked || cellStatus == CellStatus.Hint)
        {
            return hintText;
        }

        return lockedMessage;
    }

    private string GetEndingTitleText(string endingTitle, CellStatus cellStatus)
    {
        // ComingSoon gets its own localized message; Unlocked gets the real title; Locked and Hint
        // fall through to lockedMessage.
        if (cellStatus == CellStatus.ComingSoon)
        {
            return comingSoonMessage.ToString();
        }

        if (cellStatus == CellStatus.Unlocked)
        {
            return endingTitle;
        }

        return lockedMessage;
    }

    private void SetEndingToPlay()
    {
        endingToPlay = statusSelected == CellStatus.Unlocked ? endingSelected.endingType : EndingTypes.None;
    }

    public void PlayEnding()
    {
        if (!playingEnding && endingToPlay != EndingTypes.None)
        {
            playingEnding = true;
            endingService.LoadEnding(new EndingCinematicConfiguration
            {
                ending = endingToPlay,
                skippable = true
            }, true);
        }
    }

    private void OnOptionsClosed(E_OnOptionsClosed obj)
    {
        StartCoroutine(SelectOptionsButton());
        SetCanvasGroupActive(true);
    }

    /// <summary>
    /// Clears the selection and waits one frame, so selecting the options button happens as a fresh
    /// change of selection.
    /// </summary>
    private IEnumerator SelectOptionsButton()
    {
        EventSystem.current.SetSelectedGameObject(null);
        yield return null;

        optionsButton.Select();
        
    }

    private void SetCanvasGroupActive(bool active)
    {
        canvasGroup.interactable = active;
        canvasGroup.blocksRaycasts = active;
    }

}
