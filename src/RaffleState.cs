/// <summary>
/// Two raffle states, with Closed as the zero default.
/// </summary>
public enum RaffleState
{
    Closed,
    Open
}
