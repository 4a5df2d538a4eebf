/// <summary>
/// Skin source kinds, plus SkinnableTypes, which names only Hero.
/// </summary>
public enum SkinSourceType
{
    Unlockable,
    Created,
    Subscribed,
    Unsubscribed
}

public enum SkinnableTypes
{
    Hero
}
