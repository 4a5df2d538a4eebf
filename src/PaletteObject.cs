/*
 * Asset pairing a palette type with an associated milestone and LUT info, created from the
 * editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Unlockable Palette", menuName = "Lonks Adventure/Unlockable Palette")]
public class PaletteObject : ScriptableObject
{
    public PaletteTypes paletteType;
    public MilestoneTypes milestoneAssociated;
    public LutInfo lutInfo;
}
