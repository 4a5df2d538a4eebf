using RSG;

/// <summary>
/// Saves the hero's skin in the current slot, as its source and ID.
/// </summary>
public static class SaveUtils
{
    private const string SkinSourceKey = "skinSource";
    private const string SkinIDKey = "skinID";

    public static ISaveSlotService saveService => Atto.Core.Get<ISaveSlotService>();

    /// <summary>
    /// A slot with no skin saved gives the Normal skin. The result holds only the keys; the skins
    /// service looks the skin up.
    /// </summary>
    public static IPromise<SkinDataInfo> LoadCurrentSkin()
    {
        var result = new Promise<SkinDataInfo>();
        saveService.Load(SkinSourceKey, (int)SkinSourceType.Unlockable).Done(source =>
            saveService.Load(SkinIDKey, ((ulong)HeroSkinTypes.Normal).ToString()).Done(id =>
                result.Resolve(new SkinDataInfo { source = (SkinSourceType)source, ID = ulong.Parse(id) })));
        return result;
    }

    public static void SaveSkin(SkinDataInfo skin)
    {
        saveService.Save(SkinSourceKey, (int)skin.source);
        saveService.Save(SkinIDKey, skin.ID.ToString());
    }
}
