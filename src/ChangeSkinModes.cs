/// <summary>
/// When an ending's skin is put on the hero: never, at the next run's start, on the loading
/// screen, or before the ending is shown.
/// </summary>
public enum ChangeSkinModes
{
    None,
    OnNewGame,
    OnLoadScreen,
    BeforeEnding
}
