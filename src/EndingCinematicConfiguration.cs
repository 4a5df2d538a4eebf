/// <summary>
/// How the ending scene plays an ending. A struct, so an unset configuration holds ending None.
/// </summary>
public struct EndingCinematicConfiguration
{
    public EndingTypes ending;
    public bool skippable;
    public float timeScale;
}
