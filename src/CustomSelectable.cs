using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Selectable whose left and right neighbours are set from code (OptionTabs links the visible
/// tabs), so a left or right move selects them.
/// </summary>
public class CustomSelectable : Selectable
{
    public Selectable leftSelectable;
    public Selectable rightSelectable;

    public override void OnMove(AxisEventData eventData)
    {
        base.OnMove(eventData);
        var next = eventData.moveDir == MoveDirection.Left ? leftSelectable : eventData.moveDir == MoveDirection.Right ? rightSelectable : null;
        if (next != null)
            next.Select();
    }
}
