/*
 * Tweens a grid's vertical position so that a given item stays inside the visible area of a scroll
 * rect. Setup stores the transforms and measures them, and RecalculateParameters must run again
 * whenever those sizes change. GetScrollTween then returns a tween toward the computed position.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class VerticalScrollTweener
{
    [SerializeField]
    private float scrollMovement = 0.2f;

    [SerializeField , Range(0f,200f)]
    private float moveOffset = 8;

    private float rectHeight;
    private float verticalSize;
    private float halfCellHeight;
    private Tweener scrollTween;
    private float finalPosition;

    private RectTransform grid;
    private RectTransform scrollTransform;
    private GridLayoutGroup gridLayout;

    public void RecalculateParameters()
    {
        rectHeight = scrollTransform.rect.height;
        verticalSize = gridLayout.cellSize.y;
        halfCellHeight = (verticalSize + gridLayout.spacing.y)/2;
    }

    public void Setup(Transform transform, GridLayoutGroup gridLayout)
    {
        this.gridLayout = gridLayout;
        grid = (RectTransform) gridLayout.transform;
        scrollTransform = (RectTransform) transform;
        RecalculateParameters();
    }

    public Tweener GetScrollTween(float position)
    {
        scrollTween = grid.DOLocalMoveY(CalculateScrolledPosition(position), scrollMovement);
        return scrollTween;
    }

    private float CalculateScrolledPosition(float position)
    {
        // Scroll and item positions use negated grid coordinates. If the item is outside the top
        // or bottom margin, the view moves; otherwise the target stays at the current scroll.
        var currentScroll = -grid.localPosition.y;
        var target = currentScroll;

        var upScrollPosition = currentScroll - halfCellHeight;
        var downScrollPosition = currentScroll - rectHeight + halfCellHeight;

        if (position > upScrollPosition)
        {
            target = Mathf.Min(0 , position + halfCellHeight + moveOffset);
        }
        else if (position < downScrollPosition)
        {
            // Example: view height 300, half cell 25, grid at 0, moveOffset 8. An item at -310 is
            // below -275, so the target is -310 - 25 + 300 - 8 = -43, and the grid moves to 43 if
            // it is taller than that.
            target = Mathf.Max(-grid.rect.height , position - halfCellHeight + rectHeight - moveOffset);
        }

        return -target;
    }

    public void killTween()
    {
        scrollTween.Kill();
    }

}
