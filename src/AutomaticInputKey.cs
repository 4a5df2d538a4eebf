/// <summary>
/// The key scripted input holds; None holds nothing.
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
