/// <summary>
/// The key that AutomaticInput holds. Values follow PlatformerPro's button indices, which
/// AutomaticInput casts to this enum.
/// </summary>
public enum AutomaticInputKey
{
    None,
    Left,
    Right,
    Up,
    Down,
    Jump,
    Action,
    Run
}
