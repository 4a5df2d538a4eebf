/*
 * Builds the endings gallery by cloning a template cell found in the grid once per ending,
 * choosing each clone's status, and keeping the clones by ending type for lookup. It also drives
 * the automatic vertical scroll. MoveToEnding returns a tween toward a cell's position, a user
 * drag cancels that tween, and size changes recalculate the scroll parameters once Awake has run.
 */
using System.Collections.Generic;
using Atto;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class EndingsGridController : MonoBehaviour, IBeginDragHandler
{
    [SerializeField] private GridLayoutGroup gridLayout;
    [SerializeField] private VerticalScrollTweener automaticScroll;
    
    private GalleryController galleryController;

    private readonly Dictionary<EndingTypes, EndingCellController> cells = new Dictionary<EndingTypes, EndingCellController>();
    private bool initialized;
    private EndingTypes lastHintEnding;

    private void Awake()
    {
        automaticScroll.Setup(transform, gridLayout);
        initialized = true;
    }

    /// <summary>
    /// This callback can fire before Awake has set up the scroller, which is what the flag guards
    /// against.
    /// </summary>
    private void OnRectTransformDimensionsChange()
    {
        if (initialized)
        {
            automaticScroll.RecalculateParameters();
        }
    }

    public void Setup(GalleryController galleryController)
    {
        this.galleryController = galleryController;
    }
    
    public void FillEndingsGrid(List<EndingData> endings)
    {
        // Inactive children are included in the search.
        var template = gridLayout.GetComponentInChildren<EndingCellController>(true);
        var progression = Core.Get<IProgressionService>();
        if(template!=null)
        {
            EndingTypes type;
            bool unlocked;
            foreach (var endingData in endings)
            {
                type = endingData.endingType;
                unlocked = progression.IsEndingUnlocked(type);
                var endCell = Instantiate(template, gridLayout.transform, false);
                // The status is chosen in priority order: disabled data gives ComingSoon, then
                // Unlocked, then Hint, and otherwise Locked.
                if (!endingData.enabled)
                {
                    endCell.Setup(type, galleryController,CellStatus.ComingSoon);
                } else if (unlocked)
                {
                    endCell.Setup(type, galleryController, CellStatus.Unlocked);
                }
                else if (progression.HasHint(type))
                {
                    endCell.Setup(type, galleryController, CellStatus.Hint);
                }
                else
                {
                    endCell.Setup(type, galleryController, CellStatus.Locked);
                }
                // The indexer overwrites existing entries, so for duplicate ending types the last
                // clone wins the lookup while earlier clones stay in the grid.
                cells[type] = endCell;
            }
            // The template is hidden after cloning so it does not show up as an extra cell.
            template.gameObject.SetActive(false);
        }
    }

    public EndingCellController GetCell(EndingTypes type)
    {
        // The dictionary indexer throws for an ending type that was not filled in.
        return cells[type];
    }
    
    public Tweener MoveToEnding(EndingTypes type)
    {
        return automaticScroll.GetScrollTween(GetCell(type).transform.localPosition.y);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        automaticScroll.killTween();
    }
}
