/*
 * Palette entry for unlockable option lists, unlocked when no milestone is required or the
 * milestone is reached.
 */
using Atto;
using UnityEngine;

public class PaletteUnlockable : IUnlockable
{
    [SerializeField]
    I2.Loc.LocalizedString descriptionKey;
    [SerializeField]
    MilestoneTypes value;

    public bool Unlocked => value == MilestoneTypes.None || Core.Get<IProgressionService>().IsMilestoneUnlocked(value);
    public I2.Loc.LocalizedString DescriptionKey => descriptionKey;
    /// <summary>
    /// The palette type the resource service maps this milestone to, not the milestone itself.
    /// </summary>
    public int Value => (int)Core.Get<IResourceService>().GetPaletteTypeByMilestone(value);
}
