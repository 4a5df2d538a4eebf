/// <summary>
/// The options menu was closed.
/// </summary>
public class E_OnOptionsClosed
{
}
