/*
 * Every frame, sizes the grid cells as squares so that constraintCount columns fill the parent's
 * width. For example, a width of 900 with 3 columns and 10 spacing gives 290-unit cells.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingGridLayoutScaler : MonoBehaviour
{
    private GridLayoutGroup gridLayout;

    private void Awake()
    {
        gridLayout = GetComponent<GridLayoutGroup>();
    }

    void Update()
    {
        var rectWidth = (gridLayout.transform.parent as RectTransform).rect.width;
        var cellWidth = rectWidth / gridLayout.constraintCount - gridLayout.spacing.x;
        gridLayout.cellSize = new Vector2(cellWidth,cellWidth);
    }
}
