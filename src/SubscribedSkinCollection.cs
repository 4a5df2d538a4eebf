/// <summary>
/// Queries installed mods from the mod service and adds those whose owner is not the current
/// player, marking them with the Subscribed source type.
/// </summary>
internal class SubscribedSkinCollection : SkinLazyCollection {
    public SubscribedSkinCollection() {
        ModServiceQuery = modService.QueryInstalledMods;
    }

    protected override System.Func<RSG.IPromise<System.Collections.Generic.List<CharacterModItem>>> ModServiceQuery { get; set; }

    protected override SkinSourceType SourceType => SkinSourceType.Subscribed;

    protected override void FillDictionary(System.Collections.Generic.List<CharacterModItem> items) {
        var playerID = modService.GetPlayerID;
        foreach (var item in items) {
            // Mods the player owns are skipped, so an empty query adds nothing.
            if (item.ownerID != playerID) {
                Add(item);
            }
        }
    }
}
