/// <summary>
/// The cannons a CannonShop sells.
/// </summary>
public enum CannonType
{
    Default
}
