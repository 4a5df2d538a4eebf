/// <summary>
/// Event with no data.
/// </summary>
public class E_LoweredBridge
{
}
