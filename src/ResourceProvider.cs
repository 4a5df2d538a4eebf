/*
 * Serves character items and palettes. Items are loaded once from Resources under Items/Prefabs
 * and keyed by item type, so a later item with the same type replaces an earlier one. Palettes are
 * registered at runtime. The Default palette is never stored, and GetLut answers it with one
 * shared LutInfo.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ResourceProvider : IResourceService
{
    private static readonly string ItemPrefabsPath = "Items/Prefabs";

    private readonly Dictionary<PaletteTypes, PaletteObject> palettes = new Dictionary<PaletteTypes, PaletteObject>();
    private readonly Dictionary<ItemTypes, CharacterItem> items = new Dictionary<ItemTypes, CharacterItem>();

    private readonly LutInfo DefaultLut = new LutInfo();

    public ResourceProvider()
    {
        loadItems();
    }

    public CharacterItem GetItem(ItemTypes type)
    {
        // Throws KeyNotFoundException for a type with no loaded item.
        return items[type];
    }

    public LutInfo GetLut(PaletteTypes palette)
    {
        if (palette == PaletteTypes.Default)
            return DefaultLut;

        return palettes[palette].lutInfo;
    }

    public PaletteTypes GetPaletteTypeByMilestone(MilestoneTypes milestoneAssociated)
    {
        if (milestoneAssociated == MilestoneTypes.None)
            return PaletteTypes.Default;

        // SingleOrDefault throws if two registered palettes share the milestone.
        return palettes.Values.SingleOrDefault(paletteObject => paletteObject.milestoneAssociated == milestoneAssociated).paletteType;
    }

    public void RegisterPallete(PaletteObject palette)
    {
        if (palette.paletteType == PaletteTypes.Default)
            return;

        // Registering the same type again replaces the earlier palette.
        palettes[palette.paletteType] = palette;
    }

    private void loadItems()
    {
        foreach (var item in Resources.LoadAll<CharacterItem>(ItemPrefabsPath))
        {
            items[item.ItemType] = item;
        }
    }
}
