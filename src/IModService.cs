/*
 * Character mod contract: it queries installed mods, published mods by page or all at once, and
 * database entries by page, by single id or by id array, all as promises, and it also subscribes,
 * unsubscribes, downloads and uploads mods.
 */
using RSG;
using System.Collections.Generic;

public interface IModService
{
    uint MaxItemsPerPage { get; }

    ulong GetPlayerID { get; }

    IPromise<List<CharacterModItem>> QueryInstalledMods();
    IPromise<List<CharacterModItem>> QueryPublishedMods(uint page);
    IPromise<List<CharacterModItem>> QueryAllPublishedMods();
    IPromise<List<CharacterModItem>> QueryModsFromDatabase(uint page);
    IPromise<CharacterModItem> QueryModsFromDatabase(ulong publishedID);
    IPromise<List<CharacterModItem>> QueryModsFromDatabase(ulong[] publishedIDs);
    IPromise Subscribe(ulong ID);
    IPromise Unsubscribe(ulong ID);
    void Download(CharacterModItem item);
    Promise<UploadModResult> UploadMod(CharacterModItem mod);
}
