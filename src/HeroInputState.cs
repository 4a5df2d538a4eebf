/// <summary>
/// Names the three input states that a hero can be placed in.
/// </summary>
public enum HeroInputState
{
    Enabled,
    Disabled,
    Blocked
}
