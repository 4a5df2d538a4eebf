using System;

/// <summary>
/// Met when the hero carries the item, or, with carried false, when it does not.
/// </summary>
[Serializable]
public class ItemRequirement : ITriggerRequirement
{
    public ItemTypes item;
    public bool carried = true;

    public bool CheckRequirement()
    {
        return Hero.instance != null && Hero.instance.HasItem(item) == carried;
    }
}
