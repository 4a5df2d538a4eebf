/// <summary>
/// How to play an ending's cinematic: which ending, whether it can be skipped, at what text speed.
/// </summary>
public class EndingCinematicConfiguration
{
    public EndingTypes ending;
    public bool skippable;
    public float timeScale = 1f;
}
