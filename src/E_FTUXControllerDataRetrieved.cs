/// <summary>
/// The FTUX controller knows whether this is the first play.
/// </summary>
public class E_FTUXControllerDataRetrieved
{
}
