/// <summary>
/// Lookup contract: palettes by milestone, LUTs by palette and items by type, plus palette
/// registration.
/// </summary>
public interface IResourceService
{
    PaletteTypes GetPaletteTypeByMilestone(MilestoneTypes milestoneAssociated);
    LutInfo GetLut(PaletteTypes palette);
    void RegisterPallete(PaletteObject palette);
    CharacterItem GetItem(ItemTypes type);
}
