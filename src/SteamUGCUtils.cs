/*
 * Wraps Steam Workshop calls in RSG promises: uploading an item (create if needed, then update),
 * several kinds of item queries, subscribing, unsubscribing and downloading. Each asynchronous
 * Steam call is bound to a CallResult whose handler settles a promise. Per-call CallResults sit in
 * static lists until they answer, and each handler removes its own entry. Query answers go through
 * ProcessResponse, which builds CharacterModItem lists and waits for any owner-name lookups; those
 * are tracked in ownersIDRequested and answered by the persona-state callback. Download results
 * come through one static callback and are fanned out to per-download handlers via a private
 * event.
 */
using Sirenix.OdinInspector;
using Steamworks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using RSG;

public static class SteamUGCUtils
{
    /// <summary>
    /// SetOwnerData compares the persona name Steam returns with this text; a match means the
    /// owner's name is not cached yet and must be requested.
    /// </summary>
    const string UNKNOWN_OWNER = "[unknown]";
    public static uint MaxItemsPerPage => 50;
    /// <summary>
    /// Read from Steam on every access, as the 64-bit id of the signed-in user.
    /// </summary>
    public static ulong GetPlayerID => SteamUser.GetSteamID().m_SteamID;
    /// <summary>
    /// Handed to every query promise. On failure Items is null and Success false; Result always
    /// carries the raw completed struct.
    /// </summary>
    [Serializable]
    public class SteamUGCQueryCompletedData
    {
        [ShowInInspector, ReadOnly]
        public List<CharacterModItem> Items { get; private set; }
        [ShowInInspector, ReadOnly]
        public bool Success { get; private set; }
        [ShowInInspector, ReadOnly]
        public SteamUGCQueryCompleted_t Result { get; private set; }

        public SteamUGCQueryCompletedData(List<CharacterModItem> items, bool success, SteamUGCQueryCompleted_t result)
        {
            Items = items;
            Success = success;
            Result = result;
        }
    }
    /// <summary>
    /// A CallResult created per submit is referenced here so it stays alive until Steam answers and
    /// its handler can run; the handler removes its own entry.
    /// </summary>
    static readonly List<CallResult<SubmitItemUpdateResult_t>> submitItemUpdateCallResults = new List<CallResult<SubmitItemUpdateResult_t>>();
    /// <summary>
    /// Per-create CallResults are kept here for the same reason, until the creation completes.
    /// </summary>
    static readonly List<CallResult<CreateItemResult_t>> createItemCallResults = new List<CallResult<CreateItemResult_t>>();
    /// <summary>
    /// Per-query CallResults are kept here too, so queries sent before an earlier one completes
    /// each get their own answer.
    /// </summary>
    static readonly List<CallResult<SteamUGCQueryCompleted_t>> queryCallResults = new List<CallResult<SteamUGCQueryCompleted_t>>();
    /// <summary>
    /// Maps an owner's Steam id to the pending promise for that owner's name. Entries are added in
    /// SetOwnerData and resolved and removed in OnUserInfoResquestedResult; an entry stays pending
    /// until a persona change for that id arrives.
    /// </summary>
    static readonly Dictionary<ulong, Promise<string>> ownersIDRequested = new Dictionary<ulong, Promise<string>>();
    /// <summary>
    /// Created when the class initializes and kept for its lifetime; they receive every download
    /// result and persona change, not just the ones this class requested.
    /// </summary>
    static readonly Callback<DownloadItemResult_t> m_onDownloadItemResult = Callback<DownloadItemResult_t>.Create(OnDownloadItemResult);
    static readonly Callback<PersonaStateChange_t> userInfoRequestedCallback = Callback<PersonaStateChange_t>.Create(OnUserInfoResquestedResult);
    /// <summary>
    /// Unlike the per-call lists above, one instance is shared by all Subscribe calls (and another
    /// by all Unsubscribe calls); each Set binds it to the newest call.
    /// </summary>
    static readonly CallResult<RemoteStorageSubscribePublishedFileResult_t> subscribeItemCallResult = CallResult<RemoteStorageSubscribePublishedFileResult_t>.Create();
    static readonly CallResult<RemoteStorageUnsubscribePublishedFileResult_t> unsubscribeItemCallResult = CallResult<RemoteStorageUnsubscribePublishedFileResult_t>.Create();
    /// <summary>
    /// OnCreateItem fires as soon as creation is requested, not when it completes; OnUpdateitem
    /// fires after every submit answer, whether it succeeded or failed.
    /// </summary>
    public static event Action OnCreateItem, OnUpdateitem;
    static event Action<DownloadItemResult_t> OnDownloadItem;


    /// <summary>
    /// An invalid fileId means the item was never published, so it is created first and then
    /// updated. The promise is only ever resolved, never rejected, and UploadModResult carries the
    /// success flag.
    /// </summary>
    public static Promise<UploadModResult> UploadModToWorkshop(CharacterModItem item)
    {
        var promise = new Promise<UploadModResult>();
        if (item.fileId == PublishedFileId_t.Invalid)
        {
            CreateItem(promise, item);
            OnCreateItem?.Invoke();
        }
        else
        {
            Debug.Log("Updating old item...");
            UpdateItem(promise, item);
        }

        return promise;
    }


    /// <summary>
    /// With no subscriptions, this returns an already-resolved result with an empty list and
    /// Success true, and sends no query. Otherwise it sends a details query for the subscribed ids.
    /// </summary>
    public static IPromise<SteamUGCQueryCompletedData> QuerySubscribedItems()
    {
        uint num = SteamUGC.GetNumSubscribedItems();
        if (num == 0)
        {
            return PromiseUtils.CreateDummyPromise(new SteamUGCQueryCompletedData(new List<CharacterModItem>(),true, new SteamUGCQueryCompleted_t()));
        }

        var rsgPromise = new Promise<SteamUGCQueryCompletedData>();
        PublishedFileId_t[] array = new PublishedFileId_t[num];
        uint subscribedItems = SteamUGC.GetSubscribedItems(array, (uint)array.Length);
        // GetSubscribedItems returns how many ids it wrote. A mismatch is only logged, and the
        // query is still built from the whole array.
        if (subscribedItems != num)
        {
            Debug.Log("User doesn't have downloaded all the mods!");
        }

        UGCQueryHandle_t query = SteamUGC.CreateQueryUGCDetailsRequest(array, (uint)array.Length);
        // Metadata is requested only for this query; the other query methods leave it unset.
        SteamUGC.SetReturnMetadata(query, bReturnMetadata: true);
        SteamAPICall_t hAPICall = SteamUGC.SendQueryUGCRequest(query);
        SetQueryCallResult(hAPICall, query, rsgPromise);

        return rsgPromise;
    }

    /// <summary>
    /// The same app id is passed as both creator and consumer, and pagination is passed through as
    /// the page number.
    /// </summary>
    public static Promise<SteamUGCQueryCompletedData> QueryAllUGCRequest(uint pagination, EUGCQuery queryType = EUGCQuery.k_EUGCQuery_RankedByVotesUp)
    {
        UGCQueryHandle_t query = SteamUGC.CreateQueryAllUGCRequest(queryType, EUGCMatchingUGCType.k_EUGCMatchingUGCType_UsableInGame, SteamUtils.GetAppID(), SteamUtils.GetAppID(), pagination);
        return SendUGCQuery(query);
    }
    /// <summary>
    /// Each raw id is wrapped as a PublishedFileId_t, so the results come back in one details
    /// request.
    /// </summary>
    public static Promise<SteamUGCQueryCompletedData> QueryByIDUGCRequest(ulong[] IDs)
    {
        var filesID = IDs.Select((ulong ID) => new PublishedFileId_t { m_PublishedFileId = ID }).ToArray();
        UGCQueryHandle_t query = SteamUGC.CreateQueryUGCDetailsRequest(filesID, (uint)filesID.Length);
        return SendUGCQuery(query);

    }

    /// <summary>
    /// The path shared by the id and all-items queries: send the request, then let
    /// SetQueryCallResult settle the promise.
    /// </summary>
    static Promise<SteamUGCQueryCompletedData> SendUGCQuery(UGCQueryHandle_t query)
    {
        var rsgPromise = new Promise<SteamUGCQueryCompletedData>();
        SteamAPICall_t hAPICall = SteamUGC.SendQueryUGCRequest(query);
        SetQueryCallResult(hAPICall, query, rsgPromise);

        return rsgPromise;
    }

    /// <summary>
    /// Hands the query's answer to ProcessResponse through a CallResult of its own, kept in
    /// queryCallResults until it answers.
    /// </summary>
    static void SetQueryCallResult(SteamAPICall_t hAPICall, UGCQueryHandle_t query, Promise<SteamUGCQueryCompletedData> promise)
    {
        var callResult = CallResult<SteamUGCQueryCompleted_t>.Create();
        callResult.Set(hAPICall, delegate (SteamUGCQueryCompleted_t param, bool ioFailure)
        {
            queryCallResults.Remove(callResult);
            ProcessResponse(query, param, ioFailure, promise);
        });
        queryCallResults.Add(callResult);
    }

    /// <summary>
    /// On success, reads results 0 to m_unNumResultsReturned-1 into new items; on an I/O failure or
    /// a non-OK result, Items is null. The promise resolves only after every owner-name promise has
    /// resolved. When no lookup was needed, All gets an empty array and resolution happens
    /// immediately. When a lookup never gets an answer, the query promise stays pending.
    /// </summary>
    private static void ProcessResponse(UGCQueryHandle_t query, SteamUGCQueryCompleted_t param, bool ioFailure, Promise<SteamUGCQueryCompletedData> promise)
    {
        SteamUGCQueryCompletedData queryCompletedData;
        List<Promise<string>> promises = new List<Promise<string>>();
        if (!ioFailure && param.m_eResult == EResult.k_EResultOK)
        {
            List<CharacterModItem> items = new List<CharacterModItem>();
            for (uint i = 0; i < param.m_unNumResultsReturned; i++)
            {
                var item = new CharacterModItem();
                SteamUGCDetails_t pDetails = default;
                SteamUGC.GetQueryUGCResult(query, i, out pDetails);
                item.fileId = pDetails.m_nPublishedFileId;
                item.title = pDetails.m_rgchTitle;
                item.description = pDetails.m_rgchDescription;
                item.ownerID = pDetails.m_ulSteamIDOwner;
                SetOwnerData(item, pDetails, promises);
                // Tags arrive as one comma-separated string: "a,b" adds "a" and "b", while an
                // empty string adds a single empty tag.
                item.tags.AddRange(pDetails.m_rgchTags.Split(','));

                item.ugcDetails = pDetails;
                

                // The preview URL is written into previewImagePath using a buffer of up to 1024
                // characters.
                SteamUGC.GetQueryUGCPreviewURL(query, i, out item.previewImagePath, 1024);

                items.Add(item);

            }

            queryCompletedData = new SteamUGCQueryCompletedData(items, true, param);

        }
        else
        {
            queryCompletedData = new SteamUGCQueryCompletedData(null, false, param);

        }
        // Released in both branches, after every result has been read; reading from the handle
        // afterwards would no longer work.
        SteamUGC.ReleaseQueryUGCRequest(query);

        Promise<string>.All(promises.ToArray()).Then(all =>
        {
            promise.Resolve(queryCompletedData);
        });
    }



    /// <summary>
    /// There are three cases: the name is known, so it is set now; the name is unknown with no
    /// pending lookup, so a lookup is started; or a lookup is already pending, so this item joins
    /// it. For example, two items by the same unknown owner in one response share one request, and
    /// both get their owner set when it resolves.
    /// </summary>
    static void SetOwnerData(CharacterModItem item, SteamUGCDetails_t details, List<Promise<string>> ownerPromises)
    {
        CSteamID owner = new CSteamID(details.m_ulSteamIDOwner);
        string name = SteamFriends.GetFriendPersonaName(owner);
        // A lookup starts only when the name is still the placeholder and no lookup for that owner
        // is pending. A second item by the same owner waits for the pending lookup.
        if (name == UNKNOWN_OWNER && !ownersIDRequested.ContainsKey(owner.m_SteamID))
        {
            var ownerRequestPromise = new Promise<string>();
            ownerPromises.Add(ownerRequestPromise);
            ownersIDRequested[owner.m_SteamID] = ownerRequestPromise;
            // Passing true asks only for the name. The answer arrives as a PersonaStateChange_t,
            // which OnUserInfoResquestedResult handles.
            SteamFriends.RequestUserInformation(owner, true);
            ownerRequestPromise.Then((ownerName) => item.owner = ownerName);

        }
        else if (ownersIDRequested.ContainsKey(owner.m_SteamID))
        {
            ownerPromises.Add(ownersIDRequested[owner.m_SteamID]);
            ownersIDRequested[owner.m_SteamID].Then((ownerName) => item.owner = ownerName);
        }
        else
        {
            item.owner = name;
        }
             
    }

    /// <summary>
    /// Lists the items the signed-in user has published for this app, oldest first, for the given
    /// page.
    /// </summary>
    public static Promise<SteamUGCQueryCompletedData> QueryUserUGCRequest(uint pagination)
    {
        var rsgPromise = new Promise<SteamUGCQueryCompletedData>();
        AccountID_t accountID = SteamUser.GetSteamID().GetAccountID();
        UGCQueryHandle_t query = SteamUGC.CreateQueryUserUGCRequest(accountID, EUserUGCList.k_EUserUGCList_Published, EUGCMatchingUGCType.k_EUGCMatchingUGCType_UsableInGame, EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderAsc, SteamUtils.GetAppID(), SteamUtils.GetAppID(), pagination);
        SteamAPICall_t hAPICall = SteamUGC.SendQueryUGCRequest(query);
        SetQueryCallResult(hAPICall, query, rsgPromise);

        return rsgPromise;
    }




    /// <summary>
    /// Resolves when Steam reports OK and rejects on an I/O failure or any other result.
    /// </summary>
    public static IPromise Subscribe(ulong ID)
    {
        Promise promise = new Promise();
        SteamAPICall_t hAPICall = SteamUGC.SubscribeItem(new PublishedFileId_t(ID));
        subscribeItemCallResult.Set(hAPICall, delegate (RemoteStorageSubscribePublishedFileResult_t result, bool ioFailure)
        {
            if (!ioFailure && result.m_eResult == EResult.k_EResultOK)
            {
                promise.Resolve();
            }
            else
            {
                promise.Reject(new Exception("Error in subscription!"));
            }
        });

        return promise;

    }

    /// <summary>
    /// Mirrors Subscribe, including the same rejection message.
    /// </summary>
    public static IPromise Unsubscribe(ulong ID)
    {
        Promise promise = new Promise();
        SteamAPICall_t hAPICall = SteamUGC.UnsubscribeItem(new PublishedFileId_t(ID));
        unsubscribeItemCallResult.Set(hAPICall, delegate (RemoteStorageUnsubscribePublishedFileResult_t result, bool ioFailure)
        {
            if (!ioFailure && result.m_eResult == EResult.k_EResultOK)
            {
                promise.Resolve();
            }
            else
            {
                promise.Reject(new Exception("Error in subscription!"));
            }
        });

        return promise;
    }

    /// <summary>
    /// When SteamUGC.DownloadItem returns true (high priority is requested), the install info is
    /// read once this item's download result arrives. When it returns false, the item is treated as
    /// already present and its install info is read at once.
    /// </summary>
    public static void DownloadItem(CharacterModItem item)
    {
        if (SteamUGC.DownloadItem(item.fileId, true))
        {

            Debug.Log($"Waiting for download item {item.fileId}");
            // The handler is added for this download and removes itself at its file id's result.
            OnDownloadItem += OnDownloading;
            
            // Each pending download adds its own handler to the shared event, so every handler
            // checks the file id and ignores results for other items.
            void OnDownloading(DownloadItemResult_t result)
            {           
                if (item.fileId == result.m_nPublishedFileId)
                {
                    // The handler removes itself before looking at the result, so it runs once for
                    // its item whether the download succeeded or failed.
                    OnDownloadItem -= OnDownloading;
                    if (result.m_eResult == EResult.k_EResultOK)
                    {
                        ulong sizeOnDisk = 0;
                        

                        // GetItemInstallInfo writes the install folder into
                        // item.contentFolderPath, up to 1024 characters; textures are loaded only
                        // if the info was found.
                        if (SteamUGC.GetItemInstallInfo(item.fileId, out sizeOnDisk, out item.contentFolderPath, 1024, out var timestamp))
                        {
                            item.RetrieveTextures();
                        }

                    }
                    else
                    {
                        Debug.LogWarning($"Failed downloading item {item.fileId}, reason: {result.m_eResult}");
                    }
                }
            }
        }
        else
        {
            Debug.Log($"Doesn't need to download...");
            ulong sizeOnDisk = 0;

            
            if (SteamUGC.GetItemInstallInfo(item.fileId, out sizeOnDisk, out item.contentFolderPath, 1024, out var timestamp))
            {
                item.RetrieveTextures();
            }
            else
            {
                Debug.LogWarning($"Fail!");
            }

        }


    }
    /// <summary>
    /// Called for every persona change, so only ids with a pending lookup are handled. Resolving
    /// and then removing the entry means later changes are ignored, and a new lookup for that owner
    /// can start.
    /// </summary>
    static void OnUserInfoResquestedResult(PersonaStateChange_t param)
    {
        if (ownersIDRequested.ContainsKey(param.m_ulSteamID))
        {

            var result = SteamFriends.GetFriendPersonaName(new CSteamID(param.m_ulSteamID));
            Debug.Log($"owner retrieved: " + result);
            ownersIDRequested[param.m_ulSteamID].Resolve(result);
            ownersIDRequested.Remove(param.m_ulSteamID);
        }
        

    }
    /// <summary>
    /// Forwards the static Steam callback to whichever download handlers are currently subscribed.
    /// </summary>
    static void OnDownloadItemResult(DownloadItemResult_t result)
    {
        OnDownloadItem?.Invoke(result);
    }
    /// <summary>
    /// Creates a community-type item for this app. On the answer it either continues into
    /// UpdateItem or resolves the promise as failed.
    /// </summary>
    private static void CreateItem(Promise<UploadModResult> promise, CharacterModItem item)
    {

        SteamAPICall_t hAPICall = SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
        // Kept in a static list until it answers, as the submit CallResults are.
        CallResult<CreateItemResult_t> createItemCallResult = CallResult<CreateItemResult_t>.Create();
        createItemCallResult.Set(hAPICall, (CreateItemResult_t param, bool ioFailure) =>
        {
            createItemCallResults.Remove(createItemCallResult);
            // The returned id is copied into the item before the result is checked, so it is set
            // even when creation failed.
            item.fileId = param.m_nPublishedFileId;
            if (!ioFailure && param.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log($"Created new item: {item.fileId}");
                UpdateItem(promise, item);
            }
            else
            {
                Debug.Log($"Failed creating item, reason: {param.m_eResult}");
                promise.Resolve(new UploadModResult(item, false));
            }
        });
        createItemCallResults.Add(createItemCallResult);
    }

    /// <summary>
    /// On success it opens the item's Workshop page through Application.OpenURL and resolves with
    /// true; on failure it resolves with false. The update handle is not used here.
    /// </summary>
    private static void UpdateItem(Promise<UploadModResult> promise, CharacterModItem item)
    {
        UpdateItem_Internal(item, out var m_updateHandle, onSuccess: () =>
        {
            Application.OpenURL($"https://steamcommunity.com/sharedfiles/filedetails/?id={item.fileId}");
            promise.Resolve(new UploadModResult(item, true));
        }, onFail: () =>
        {
            promise.Resolve(new UploadModResult(item, false));
        });
    }

    /// <summary>
    /// Only the title, description, content folder and preview fields that are non-empty are sent;
    /// empty fields leave the item's existing values unchanged. Tags are always sent, and the
    /// change note is empty.
    /// </summary>
    private static void UpdateItem_Internal(CharacterModItem item, out UGCUpdateHandle_t m_updateHandle, Action onSuccess = null, Action onFail = null)
    {
        m_updateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), item.fileId);
        if (!string.IsNullOrEmpty(item.title))
        {
            SteamUGC.SetItemTitle(m_updateHandle, item.title);
        }
        if (!string.IsNullOrEmpty(item.description))
        {
            SteamUGC.SetItemDescription(m_updateHandle, item.description);
        }
        if (!string.IsNullOrEmpty(item.contentFolderPath))
        {
            SteamUGC.SetItemContent(m_updateHandle, item.contentFolderPath);
        }
        if (!string.IsNullOrEmpty(item.previewImagePath))
        {
            SteamUGC.SetItemPreview(m_updateHandle, item.previewImagePath);
        }
        // Every submit sets visibility to private, including updates to items that are already
        // published.
        SteamUGC.SetItemVisibility(m_updateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate);
        SteamUGC.SetItemTags(m_updateHandle, item.tags);
        SteamAPICall_t hAPICall = SteamUGC.SubmitItemUpdate(m_updateHandle, "");
        var callResult = CallResult<SubmitItemUpdateResult_t>.Create();
        callResult.Set(hAPICall, delegate (SubmitItemUpdateResult_t param, bool ioFailure)
        {
            submitItemUpdateCallResults.Remove(callResult);
            if (!ioFailure && param.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log($"Updated item: {item.fileId}");
                onSuccess?.Invoke();
            }
            else
            {
                Debug.LogWarning($"Failed updating item: {item.fileId}, reason: {param.m_eResult}");
                onFail?.Invoke();
            }
            
            // Runs after onSuccess or onFail, so listeners see the promise already settled.
            OnUpdateitem?.Invoke();
        });
        submitItemUpdateCallResults.Add(callResult);
    }

   
}
