/// <summary>
/// The boss's states. Stored in the boss's serialized data, so members are only ever appended.
/// </summary>
public enum DarkestMinionStates
{
    Relax,
    Damaged,
    Died,
    Dash,
    Jump,
    EarthQuake,
    /// <summary>
    /// Dummy_DarkestMinionState's key: the boss waits, doing nothing, until its fight begins.
    /// </summary>
    Dummy
}
