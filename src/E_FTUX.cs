/// <summary>
/// A first-time-user step to report.
/// </summary>
public class E_FTUX
{
    public FTUXEventTypes type;
}
