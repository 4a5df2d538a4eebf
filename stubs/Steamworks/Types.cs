// Stand-in for Steamworks.NET (namespace Steamworks): the handles, ids, enums and callback structs that the game reads.
using System;

namespace Steamworks
{
    /// <summary>
    /// Each enum holds only the members the game reads, while Steamworks.NET defines many more.
    /// </summary>
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultFileNotFound = 9 }
    public enum EUGCQuery { k_EUGCQuery_RankedByVotesUp = 0, k_EUGCQuery_RankedByTrend = 13 }
    public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_UsableInGame = 10 }
    public enum EUserUGCList { k_EUserUGCList_Published = 0 }
    public enum EUserUGCListSortOrder { k_EUserUGCListSortOrder_CreationOrderAsc = 1 }
    public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }
    public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPublic = 0, k_ERemoteStoragePublishedFileVisibilityPrivate = 2 }

    public struct AppId_t { public uint m_AppId; public AppId_t(uint value) => m_AppId = value; }
    public struct AccountID_t { public uint m_AccountID; public AccountID_t(uint value) => m_AccountID = value; }
    /// <summary>
    /// These handle structs have no equality operators or Invalid constant, unlike
    /// Steamworks.NET's.
    /// </summary>
    public struct SteamAPICall_t { public ulong m_SteamAPICall; public SteamAPICall_t(ulong value) => m_SteamAPICall = value; }
    public struct UGCQueryHandle_t { public ulong m_UGCQueryHandle; public UGCQueryHandle_t(ulong value) => m_UGCQueryHandle = value; }
    public struct UGCUpdateHandle_t { public ulong m_UGCUpdateHandle; public UGCUpdateHandle_t(ulong value) => m_UGCUpdateHandle = value; }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) => m_SteamID = id;
        /// <summary>The low 32 bits of the id.</summary>
        public AccountID_t GetAccountID() => new AccountID_t((uint)m_SteamID);
    }

    public struct PublishedFileId_t : IEquatable<PublishedFileId_t>
    {
        public static readonly PublishedFileId_t Invalid = new PublishedFileId_t(0);
        public ulong m_PublishedFileId;
        public PublishedFileId_t(ulong value) => m_PublishedFileId = value;
        public bool Equals(PublishedFileId_t other) => m_PublishedFileId == other.m_PublishedFileId;
        public override bool Equals(object obj) => obj is PublishedFileId_t other && Equals(other);
        public override int GetHashCode() => m_PublishedFileId.GetHashCode();
        public override string ToString() => m_PublishedFileId.ToString();
        public static bool operator ==(PublishedFileId_t a, PublishedFileId_t b) => a.Equals(b);
        public static bool operator !=(PublishedFileId_t a, PublishedFileId_t b) => !a.Equals(b);
    }

    public struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public string m_rgchTitle, m_rgchDescription;
        public ulong m_ulSteamIDOwner;
        /// <summary>Comma-separated.</summary>
        public string m_rgchTags;
    }

    public struct SteamUGCQueryCompleted_t { public EResult m_eResult; public uint m_unNumResultsReturned; }
    public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
    public struct SubmitItemUpdateResult_t { public EResult m_eResult; }
    public struct RemoteStorageSubscribePublishedFileResult_t { public EResult m_eResult; }
    public struct RemoteStorageUnsubscribePublishedFileResult_t { public EResult m_eResult; }
    public struct DownloadItemResult_t { public PublishedFileId_t m_nPublishedFileId; public EResult m_eResult; }
    public struct PersonaStateChange_t { public ulong m_ulSteamID; }
    public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; }
}
