/// <summary>
/// Event data naming the item type to mark as picked.
/// </summary>
public class E_SetItemPicked
{
    public ItemTypes item;
}
