/*
 * Wraps SteamUGCUtils workshop calls in promises of CharacterModItem lists. Query results pass
 * through ProcessResponse, which starts texture retrieval on each item and resolves, or rejects
 * with a generic exception when the query failed. QueryAllPublishedMods walks the user's published
 * pages from page 1. It adds each page to one shared list until a page comes back with fewer than
 * MaxItemsPerPage items.
 */
using Atto;
using RSG;
using Steamworks;
using System;
using System.Collections.Generic;

public class SteamModProvider : IModService
{
    public uint MaxItemsPerPage => SteamUGCUtils.MaxItemsPerPage;

    public ulong GetPlayerID => SteamUGCUtils.GetPlayerID;

    public Promise<UploadModResult> UploadMod(CharacterModItem mod)
    {
        return SteamUGCUtils.UploadModToWorkshop(mod);
    }

    public IPromise<List<CharacterModItem>> QueryInstalledMods()
    {
        // A separate promise is returned so the raw query data can be turned into items or a
        // rejection before callers see it.
        Promise<List<CharacterModItem>> rPromise = new Promise<List<CharacterModItem>>();
        SteamUGCUtils.QuerySubscribedItems().Done(data =>
        {
            ProcessResponse(data, rPromise);
        });
        return rPromise;
    }

    public IPromise<List<CharacterModItem>> QueryModsFromDatabase(uint pagination)
    {
        Promise<List<CharacterModItem>> rPromise = new Promise<List<CharacterModItem>>();

        SteamUGCUtils.QueryAllUGCRequest(pagination, EUGCQuery.k_EUGCQuery_RankedByTrend).Done(data =>
        {
            ProcessResponse(data, rPromise);
        });
        return rPromise;
    }

    public IPromise<List<CharacterModItem>> QueryModsFromDatabase(ulong[] publishedIDs)
    {
        Promise<List<CharacterModItem>> rPromise = new Promise<List<CharacterModItem>>();
        SteamUGCUtils.QueryByIDUGCRequest(publishedIDs).Done(data => ProcessResponse(data, rPromise));
        return rPromise;
    }

    /// <summary>
    /// Resolves with null when the workshop has no item with that id.
    /// </summary>
    public IPromise<CharacterModItem> QueryModsFromDatabase(ulong publishedID)
    {
        return QueryModsFromDatabase(new[] { publishedID }).Then(items => items.Count > 0 ? items[0] : null);
    }

    public IPromise<List<CharacterModItem>> QueryPublishedMods(uint page)
    {
        Promise<List<CharacterModItem>> rPromise = new Promise<List<CharacterModItem>>();

        SteamUGCUtils.QueryUserUGCRequest(page).Done(data =>
        {
            ProcessResponse(data, rPromise);
        });

        return rPromise;
    }

    public IPromise<List<CharacterModItem>> QueryAllPublishedMods()
    {
        return QueryAllPublishedModsRecursive(1, new List<CharacterModItem>());
    }

    public IPromise Subscribe(ulong ID)
    {
        Promise promise = new Promise();

        SteamUGCUtils.Subscribe(ID).Then(() =>
        {
            // Failures of the workshop request reject the returned promise.
            promise.Resolve();
        }).Catch(promise.Reject);

        return promise;
    }

    public IPromise Unsubscribe(ulong ID)
    {
        Promise promise = new Promise();

        SteamUGCUtils.Unsubscribe(ID).Then(() =>
        {
            promise.Resolve();
        });

        return promise;
    }

    public void Download(CharacterModItem item)
    {
        SteamUGCUtils.DownloadItem(item);
    }

    private IPromise<List<CharacterModItem>> QueryAllPublishedModsRecursive(uint page, List<CharacterModItem> currentList)
    {
        Promise<List<CharacterModItem>> promise = new Promise<List<CharacterModItem>>();

        // The first handler returns a promise that is chained, so the outer promise settles only
        // after all later pages have been fetched.
        QueryPublishedMods(page)
        .Then(data =>
        {
            return ProcessRecursiveResponse(page, data, currentList);
        },
        promise.Reject)
        .Then(promise.Resolve, promise.Reject);

        return promise;
    }

    private IPromise<List<CharacterModItem>> ProcessRecursiveResponse(uint page, List<CharacterModItem> data, List<CharacterModItem> currentList)
    {
        Promise<List<CharacterModItem>> promise = new Promise<List<CharacterModItem>>();

        // currentList is shared across all pages and is the same list the outer promise finally
        // resolves with.
        currentList.AddRange(data);
        // A full page means more may follow. With a page size of 50, pages of 50 and 50 lead to a
        // third request, and a page of 12 ends the walk with 112 items. A total that is an exact
        // multiple costs one extra request that comes back short.
        if (data.Count >= MaxItemsPerPage)
            QueryAllPublishedModsRecursive(page + 1, currentList).Then(promise.Resolve, promise.Reject);
        else
            promise.Resolve(currentList);

        return promise;
    }

    private void ProcessResponse(SteamUGCUtils.SteamUGCQueryCompletedData data, Promise<List<CharacterModItem>> rPromise)
    {
        if (data.Success)
        {
            foreach (CharacterModItem item in data.Items)
            {
                // Texture retrieval is started for every item before the promise resolves.
                item.RetrieveTextures();
            }
            rPromise.Resolve(data.Items);
        }
        else
        {
            rPromise.Reject(new Exception("Error!"));
        }
    }
}
