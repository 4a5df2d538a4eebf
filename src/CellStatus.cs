/// <summary>
/// How a gallery cell shows its ending: locked, with its hint found, unlocked, or not yet enabled.
/// </summary>
public enum CellStatus
{
    Locked,
    Hint,
    Unlocked,
    ComingSoon
}
