/*
 * Stands in for the mod service when there is no mod backend. Every query resolves at once with
 * either an empty list or a new empty item. Subscribe and unsubscribe return promises from
 * PromiseUtils.CreateDummyPromise, Download does nothing, and an upload resolves as failed. Page
 * size and player ID both report zero.
 */
using RSG;
using System.Collections.Generic;

public class DummyModProvider : IModService
{
    /// <summary>
    /// Reports zero items per page; none of the pagination arguments below are read.
    /// </summary>
    public uint MaxItemsPerPage { get { return 0; } }

    public ulong GetPlayerID { get { return 0; } }

    public IPromise<List<CharacterModItem>> QueryAllPublishedMods()
    {
        return CreateGenericPromise();
    }

    public IPromise<List<CharacterModItem>> QueryInstalledMods()
    {
        return CreateGenericPromise();
    }

    public IPromise<List<CharacterModItem>> QueryModsFromDatabase(uint pagination)
    {
        return CreateGenericPromise();
    }

    public IPromise<List<CharacterModItem>> QueryModsFromDatabase(ulong[] publishedIDs)
    {
        return CreateGenericPromise();
    }

    public IPromise<CharacterModItem> QueryModsFromDatabase(ulong publishedID)
    {
        return PromiseUtils.CreateDummyPromise(new CharacterModItem());
    }

    public IPromise<List<CharacterModItem>> QueryPublishedMods(uint pagination)
    {
        return CreateGenericPromise();
    }

    public IPromise Subscribe(ulong ID)
    {
        return PromiseUtils.CreateDummyPromise();
    }

    public IPromise Unsubscribe(ulong ID)
    {
        return PromiseUtils.CreateDummyPromise();
    }
    public void Download(CharacterModItem item)
    {
    }

    /// <summary>
    /// There is nowhere to upload to, so the upload resolves as failed.
    /// </summary>
    public Promise<UploadModResult> UploadMod(CharacterModItem mod)
    {
        var promise = new Promise<UploadModResult>();
        promise.Resolve(new UploadModResult(mod, false));
        return promise;
    }

    /// <summary>
    /// Returns a promise that is already resolved with a new empty list, so callers' Then handlers
    /// run without waiting; each call gets its own list.
    /// </summary>
    private IPromise<List<CharacterModItem>> CreateGenericPromise()
    {
        var promise = new Promise<List<CharacterModItem>>();

        promise.Resolve(new List<CharacterModItem>());

        return promise;
    }
}
