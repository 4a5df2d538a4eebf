/// <summary>
/// The Twitch integration was turned on or off.
/// </summary>
public class E_TwitchIntegration
{
    public bool enabled;
}
