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
    EarthQuake
}
