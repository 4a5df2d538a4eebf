/// <summary>
/// Event data carrying one ending position marker to register.
/// </summary>
public class E_NewEndingMark
{
    public EndingPositionMarker marker;
}
