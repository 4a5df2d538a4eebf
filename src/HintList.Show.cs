/// <summary>
/// The part of the hint list that opens it on screen.
/// </summary>
public partial class HintList
{
    /// <summary>
    /// Selects the marked hint, or the first one, and scrolls to it; an empty list selects the back
    /// button.
    /// </summary>
    void ShowList()
    {
        if (hints.Count == 0)
        {
            backButton.Select();
            return;
        }

        var hint = hints[markedHint >= 0 ? markedHint : 0];
        hint.Select();
        PointToHint(hint.transform);
    }
}
