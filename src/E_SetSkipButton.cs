/// <summary>
/// Event data carrying the wanted visibility of the skip button.
/// </summary>
public class E_SetSkipButton
{
    public bool visible;
}
