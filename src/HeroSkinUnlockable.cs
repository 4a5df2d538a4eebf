/*
 * Hero skin entry for unlockable option lists; it counts as unlocked when no ending is required or
 * the progression service reports that ending unlocked.
 */
using Atto;
using UnityEngine;

public class HeroSkinUnlockable : IUnlockable
{
    [SerializeField]
    I2.Loc.LocalizedString descriptionKey;
    [SerializeField]
    public EndingTypes endingToUnlock;
    [SerializeField]
    public HeroSkinTypes skin;

    public bool Unlocked => endingToUnlock == EndingTypes.None || Core.Get<IProgressionService>().IsEndingUnlocked(endingToUnlock);
    public I2.Loc.LocalizedString DescriptionKey => descriptionKey;
    /// <summary>
    /// The skin's enum integer, which OptionUnlockable stores as the option's intValue.
    /// </summary>
    public int Value => (int)skin;
}
