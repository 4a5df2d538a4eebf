// Stand-in for Steamworks.NET's SteamUGC (Workshop): items, subscriptions and installs are part of the account that SteamAPI keeps in the data folder; a download writes an item's content to <Application.persistentDataPath>/SteamWorkshop/<id>/, and a preview URL is the path of a file written beside it (previews/<id><ext>).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
    public static class SteamUGC
    {
        const int PageSize = 50;

        internal sealed class Item
        {
            public ulong Id, Owner;
            public string Title = "", Description = "", PreviewExtension = "";
            public ERemoteStoragePublishedFileVisibility Visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
            public List<string> Tags = new List<string>();
            public Dictionary<string, byte[]> Content = new Dictionary<string, byte[]>();
            public byte[] Preview;
            public uint Updated;
        }

        sealed class Update
        {
            public ulong Id;
            public string Title, Description, ContentFolder, PreviewFile;
            public ERemoteStoragePublishedFileVisibility? Visibility;
            public List<string> Tags;
        }

        sealed class Query
        {
            public Func<IEnumerable<Item>> Select;
            public List<Item> Results;
        }

        internal static readonly Dictionary<ulong, Item> items = new Dictionary<ulong, Item>();
        internal static readonly List<ulong> subscribed = new List<ulong>();
        internal static readonly HashSet<ulong> installed = new HashSet<ulong>();
        static readonly Dictionary<ulong, Update> updates = new Dictionary<ulong, Update>();
        static readonly Dictionary<ulong, Query> queries = new Dictionary<ulong, Query>();
        internal static ulong lastItem = 1000, lastHandle;

        static string Root => Path.Combine(UnityEngine.Application.persistentDataPath, "SteamWorkshop");
        static uint Now => (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        static bool Visible(Item item) => item.Visibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic || item.Owner == SteamUser.Local.m_SteamID;
        static Item Find(PublishedFileId_t id) => items.TryGetValue(id.m_PublishedFileId, out var item) && Visible(item) ? item : null;

        /// <summary>Test hook: a public item published by another user, its content and preview read from disk now.</summary>
        public static PublishedFileId_t Publish(ulong ownerSteamId, string ownerName, string title, string description, string contentFolder, string previewFile, params string[] tags)
        {
            SteamFriends.Meet(ownerSteamId, ownerName);
            var item = new Item { Id = ++lastItem, Owner = ownerSteamId, Visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic };
            var result = Apply(item, new Update { Title = title, Description = description, ContentFolder = contentFolder, PreviewFile = previewFile, Tags = tags.ToList() });
            if (result != EResult.k_EResultOK)
                throw new ArgumentException("Cannot publish: " + result);
            items[item.Id] = item;
            SteamAPI.Save();
            return new PublishedFileId_t(item.Id);
        }

        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            var item = new Item { Id = ++lastItem, Owner = SteamUser.Local.m_SteamID, Updated = Now };
            items[item.Id] = item;
            SteamAPI.Save();
            return SteamAPI.Answer(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(item.Id) });
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            updates[++lastHandle] = new Update { Id = nPublishedFileID.m_PublishedFileId };
            return new UGCUpdateHandle_t(lastHandle);
        }

        static bool Edit(UGCUpdateHandle_t handle, Action<Update> edit)
        {
            if (!updates.TryGetValue(handle.m_UGCUpdateHandle, out var update))
                return false;
            edit(update);
            return true;
        }

        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) => Edit(handle, u => u.Title = pchTitle);
        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) => Edit(handle, u => u.Description = pchDescription);
        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) => Edit(handle, u => u.ContentFolder = pszContentFolder);
        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) => Edit(handle, u => u.PreviewFile = pszPreviewFile);
        public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) => Edit(handle, u => u.Visibility = eVisibility);
        public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) => Edit(updateHandle, u => u.Tags = pTags.ToList());

        /// <summary>Applies the update now: only the owner may update; the content folder and preview file are read at once.</summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            var result = EResult.k_EResultFail;
            // The change note is ignored here, while Steam records it in the item's change log.
            if (updates.Remove(handle.m_UGCUpdateHandle, out var update))
                result = items.TryGetValue(update.Id, out var item) ? item.Owner == SteamUser.Local.m_SteamID ? Apply(item, update) : EResult.k_EResultFail : EResult.k_EResultFileNotFound;
            SteamAPI.Save();
            return SteamAPI.Answer(new SubmitItemUpdateResult_t { m_eResult = result });
        }

        static EResult Apply(Item item, Update update)
        {
            if (update.ContentFolder != null && !Directory.Exists(update.ContentFolder) || update.PreviewFile != null && !File.Exists(update.PreviewFile))
                return EResult.k_EResultFileNotFound;
            if (update.ContentFolder != null)
                item.Content = Directory.GetFiles(update.ContentFolder, "*", SearchOption.AllDirectories)
                    .ToDictionary(f => Path.GetRelativePath(update.ContentFolder, f), File.ReadAllBytes);
            if (update.PreviewFile != null)
            {
                item.Preview = File.ReadAllBytes(update.PreviewFile);
                item.PreviewExtension = Path.GetExtension(update.PreviewFile);
            }
            item.Title = update.Title ?? item.Title;
            item.Description = update.Description ?? item.Description;
            item.Visibility = update.Visibility ?? item.Visibility;
            item.Tags = update.Tags ?? item.Tags;
            item.Updated = Now;
            return EResult.k_EResultOK;
        }

        static UGCQueryHandle_t NewQuery(Func<IEnumerable<Item>> select, uint page)
        {
            queries[++lastHandle] = new Query { Select = () => select().OrderBy(i => i.Id).Skip((int)(Math.Max(page, 1) - 1) * PageSize).Take(PageSize) };
            return new UGCQueryHandle_t(lastHandle);
        }

        public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs) =>
            NewQuery(() => pvecPublishedFileID.Take((int)unNumPublishedFileIDs).Select(Find).Where(i => i != null).Distinct(), 1);

        /// <summary>Public items; there are no votes or trends here, so every order is the order of creation.</summary>
        public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage) =>
            NewQuery(() => items.Values.Where(i => i.Visibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic), unPage);

        /// <summary>
        /// The list type and sort order are ignored, so every list gives the account's own visible
        /// items in id order. Steam instead picks the list by type, for example subscribed or
        /// favorited items.
        /// </summary>
        public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage) =>
            NewQuery(() => items.Values.Where(i => (uint)i.Owner == unAccountID.m_AccountID && Visible(i)), unPage);

        /// <summary>
        /// The flag is ignored, and the result only tells whether the handle exists. In
        /// Steamworks.NET the call asks Steam to include each result's metadata.
        /// </summary>
        public static bool SetReturnMetadata(UGCQueryHandle_t handle, bool bReturnMetadata) => queries.ContainsKey(handle.m_UGCQueryHandle);

        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
        {
            if (!queries.TryGetValue(handle.m_UGCQueryHandle, out var query))
                return SteamAPI.Answer(new SteamUGCQueryCompleted_t { m_eResult = EResult.k_EResultFail });
            query.Results = query.Select().ToList();
            return SteamAPI.Answer(new SteamUGCQueryCompleted_t { m_eResult = EResult.k_EResultOK, m_unNumResultsReturned = (uint)query.Results.Count });
        }

        static Item Result(UGCQueryHandle_t handle, uint index) =>
            queries.TryGetValue(handle.m_UGCQueryHandle, out var query) && query.Results != null && index < query.Results.Count ? query.Results[(int)index] : null;

        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            var item = Result(handle, index);
            // Only the id, title, description, owner and tags are filled in. Steam's details also
            // carry times, file size, votes and a per-item result.
            pDetails = item == null ? default : new SteamUGCDetails_t
            {
                m_nPublishedFileId = new PublishedFileId_t(item.Id),
                m_rgchTitle = item.Title,
                m_rgchDescription = item.Description,
                m_ulSteamIDOwner = item.Owner,
                m_rgchTags = string.Join(",", item.Tags)
            };
            return item != null;
        }

        public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
        {
            var item = Result(handle, index);
            pchURL = "";
            if (item?.Preview == null)
                return false;
            pchURL = Path.Combine(Root, "previews", item.Id + item.PreviewExtension);
            Directory.CreateDirectory(Path.GetDirectoryName(pchURL));
            File.WriteAllBytes(pchURL, item.Preview);
            return true;
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle) => queries.Remove(handle.m_UGCQueryHandle);

        /// <summary>Subscribing installs the item, as the Steam client downloads what one subscribes to.</summary>
        public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            var item = Find(nPublishedFileID);
            if (item != null && !subscribed.Contains(item.Id))
                subscribed.Add(item.Id);
            if (item != null)
                Install(item);
            return SteamAPI.Answer(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = item != null ? EResult.k_EResultOK : EResult.k_EResultFileNotFound });
        }

        public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            bool found = items.ContainsKey(nPublishedFileID.m_PublishedFileId);
            subscribed.Remove(nPublishedFileID.m_PublishedFileId);
            SteamAPI.Save();
            return SteamAPI.Answer(new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = found ? EResult.k_EResultOK : EResult.k_EResultFileNotFound });
        }

        public static uint GetNumSubscribedItems() => (uint)subscribed.Count;

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            int count = (int)Math.Min(Math.Min(cMaxEntries, (uint)pvecPublishedFileID.Length), (uint)subscribed.Count);
            for (int i = 0; i < count; i++)
                pvecPublishedFileID[i] = new PublishedFileId_t(subscribed[i]);
            return (uint)count;
        }

        /// <summary>Writes the item's content to its folder now and posts DownloadItemResult_t; false for an unknown item.</summary>
        public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority)
        {
            var item = Find(nPublishedFileID);
            if (item == null)
                return false;
            Install(item);
            SteamAPI.Post(new DownloadItemResult_t { m_nPublishedFileId = nPublishedFileID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        static void Install(Item item)
        {
            string folder = Path.Combine(Root, item.Id.ToString());
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            foreach (var file in item.Content)
            {
                string path = Path.Combine(folder, file.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, file.Value);
            }
            installed.Add(item.Id);
            SteamAPI.Save();
        }

        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            items.TryGetValue(nPublishedFileID.m_PublishedFileId, out var item);
            bool isInstalled = item != null && installed.Contains(item.Id);
            punSizeOnDisk = isInstalled ? (ulong)item.Content.Values.Sum(b => (long)b.Length) : 0;
            pchFolder = isInstalled ? Path.Combine(Root, item.Id.ToString()) : "";
            punTimeStamp = isInstalled ? item.Updated : 0;
            return isInstalled;
        }

        internal static void Clear()
        {
            items.Clear();
            subscribed.Clear();
            installed.Clear();
            updates.Clear();
            queries.Clear();
        }
    }
}
