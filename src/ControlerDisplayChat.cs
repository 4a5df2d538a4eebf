/// <summary>
/// Declares no members, so it behaves exactly like DisplayChat.
/// </summary>
public class ControlerDisplayChat : DisplayChat
{
}
