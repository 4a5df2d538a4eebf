/// <summary>
/// Ordered: a chat replaces the one shown only with a higher importance. Undefined is the lowest
/// and the default; Critical stays shown when High and lower chats are hidden.
/// </summary>
public enum ChatImportances
{
    Undefined,
    High,
    Critical
}
