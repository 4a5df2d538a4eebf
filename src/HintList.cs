/*
 * Builds and drives the pause-menu list of hints for endings that have a hint but are not yet
 * unlocked. Rows are created lazily, the first time the menu opens or marking begins, and each
 * later hint pickup appends at most one row. Marking starts only after a map or compass pickup.
 * From then on at most one row carries a mark, and each new mark publishes that ending's position
 * marker through a static field and an E_NewEndingMark event. Initialize runs once, from Awake or
 * Setup, whichever comes first.
 */
using Atto;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class HintList : MonoBehaviour
{
    [SerializeField]
    HintElement hintElementBase;
    [SerializeField]
    Transform hintsParent;

    [SerializeField]
    Button backButton;

    [SerializeField]
    PauseMenuController controller;

    [SerializeField]
    Transform scrollTransform;

    [SerializeField]
    VerticalScrollTweener scrollTweener;

    [SerializeField]
    GridLayoutGroup grid;

    /// <summary>
    /// Static and shared by all lists; holds the marker of the most recently marked hint.
    /// </summary>
    public static EndingPositionMarker currentMarker;
    List<HintElement> hints;

    IProgressionService progression;
    IEventService events;

    /// <summary>
    /// Index into hints of the marked row, or -1 while none is marked.
    /// </summary>
    int markedHint = -1;
    /// <summary>
    /// Stays false until a map or compass is picked; MarkHint ignores every call until then.
    /// </summary>
    bool markHints;

    bool initialized;

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Lets other code initialize the list when Awake has not run yet, as with an object that is
    /// still inactive.
    /// </summary>
    public void Setup()
    {
        Initialize();
    }

    public void ShowHintsMenu()
    {
        gameObject.SetActive(true);

        FillHintListIfNull();
        ShowList();
    }

    void Initialize()
    {
        if (!initialized)
        {
            events = Core.Get<IEventService>();
            progression = Core.Get<IProgressionService>();

            events.Suscribe<E_MapPicked>(gameObject, OnMapPicked);
            events.Suscribe<E_CompassPicked>(gameObject, OnCompassPicked);
            events.Suscribe<E_HintPicked>(gameObject, OnHintPicked);

            backButton.onClick.AddListener(controller.TogglePause);

            // Cells span the full width of the hint parent; OnRectTransformDimensionsChange
            // repeats this whenever the layout resizes.
            grid.cellSize = new Vector2(((RectTransform)hintsParent).rect.width, grid.cellSize.y);

            initialized = true;
        }
    }

    void OnCompassPicked(E_CompassPicked e)
    {
        MarkFirstHint();
    }

    void OnMapPicked(E_MapPicked e)
    {
        MarkFirstHint();
    }

    /// <summary>
    /// Only the first map or compass pickup has an effect. If no rows exist yet, AddNewHint marks
    /// the first row once one is added.
    /// </summary>
    void MarkFirstHint()
    {
        if (!markHints)
        {
            markHints = true;
            FillHintListIfNull();
            if (hints.Count > 0)
            {
                MarkHint(0);
            }
        }
    }

    void FillHintListIfNull()
    {
        // The full list is built once; after that, rows are added only through AddNewHint.
        if (hints == null)
        {
            hints = new List<HintElement>();
            HintElement e = null;

            foreach (var ending in progression.GetAllEndings())
            {
                if (progression.HasHint(ending.endingType) && !progression.IsEndingUnlocked(ending.endingType))
                {
                    AddHint(ref e, ending);
                }
            }

            scrollTweener.Setup(scrollTransform, grid);
        }
    }

    public void PointToHint(Transform childTransform)
    {
        // SetUpdate(true) runs the scroll tween on unscaled time, so it still moves while the game
        // is paused.
        scrollTweener.GetScrollTween(childTransform.localPosition.y).SetUpdate(true);
    }

    public void MarkHint(int hintIndex)
    {
        // The previous mark is cleared first, so at most one row shows a mark.
        if (markHints)
        {
            if (markedHint >= 0)
            {
                hints[markedHint].SetMarkActive(false);
            }

            markedHint = hintIndex;

            hints[hintIndex].SetMarkActive();

            currentMarker = EndingPointsManager.GetMarker(hints[markedHint].Data.endingType);
            Core.Get<IEventService>().Trigger<E_NewEndingMark>(new E_NewEndingMark { marker = currentMarker });
        }
    }    

    void AddHint(ref HintElement element, EndingData ending)
    {
        element = Instantiate(hintElementBase, hintsParent);
        element.Setup(ending, this);
        hints.Add(element);
    }

    void OnHintPicked(E_HintPicked e)
    {
        AddNewHint();
    }

    void AddNewHint()
    {
        // Before the list has been built, nothing is added here; the later full build includes the
        // new hint anyway.
        if (hints != null)
        {
            HintElement e = null;

            var endings = progression.GetAllEndings();
            // Scanning starts at the index equal to the last row's ending number, for example
            // endings[3] when the last row shows ending 3. It stops after adding the first ending
            // that has a hint and is still locked.
            for (int i = GetLastHint(); i < endings.Count; i++)
            {
                var ending = endings[i];
                if (progression.HasHint(ending.endingType) && !progression.IsEndingUnlocked(ending.endingType))
                {
                    AddHint(ref e, ending);
                    break;
                }
            }

            scrollTweener.RecalculateParameters();

            // If marking began while the list was empty, the first row added here receives the
            // mark.
            if (markHints && markedHint < 0 && hints.Count == 1)
            {
                MarkHint(0);
            }
        }
    }

    int GetLastHint()
    {
        // Returns 0 for an empty list, so the scan then covers every ending.
        return hints.Count > 0 ? progression.GetEndingNumber(hints[hints.Count - 1].Data.endingType) : 0;
    }

    void OnRectTransformDimensionsChange()
    {
        grid.cellSize = new Vector2(((RectTransform)hintsParent).rect.width, grid.cellSize.y);
    }
}
