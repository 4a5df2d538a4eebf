// Stand-in for Steamworks.NET (namespace Steamworks): a Steam client whose account (Workshop items, subscriptions, installs, known names, achievements) is kept in Steam.json in Application.persistentDataPath, read at Init and written on each change, so a fresh data folder is a fresh account. Every call completes when it is made; its CallResult's answer and the posted Callbacks (stats received, achievement stored, download done, persona change) wait for SteamAPI.RunCallbacks, which SteamManager runs every frame. The client runs as app 0, the game id its stats callbacks carry.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Steamworks
{
    public static class SteamAPI
    {
        static bool initialized;
        static ulong lastCall;
        static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
        static readonly Queue<Action> posted = new Queue<Action>();

        /// <summary>What the account holds, as saved: the stand-ins' own collections.</summary>
        sealed class Account
        {
            public Dictionary<ulong, SteamUGC.Item> Items = SteamUGC.items;
            public List<ulong> Subscribed = SteamUGC.subscribed;
            public HashSet<ulong> Installed = SteamUGC.installed;
            public ulong LastItem { get => SteamUGC.lastItem; set => SteamUGC.lastItem = value; }
            public HashSet<string> Achieved = SteamUserStats.achieved, Stored = SteamUserStats.stored;
            public Dictionary<ulong, string> Names = SteamFriends.names;
        }

        static string AccountFile => Path.Combine(UnityEngine.Application.persistentDataPath, "Steam.json");

        /// <summary>Always succeeds; the first time (after a Shutdown) it reads the account of the data folder and posts UserStatsReceived_t.</summary>
        public static bool Init()
        {
            if (!initialized)
            {
                initialized = true;
                SteamUGC.Clear();
                SteamUserStats.Clear();
                SteamFriends.Clear();
                if (File.Exists(AccountFile))
                    JsonConvert.PopulateObject(File.ReadAllText(AccountFile), new Account());
                Post(new UserStatsReceived_t { m_nGameID = SteamUtils.AppId, m_eResult = EResult.k_EResultOK });
            }
            return true;
        }

        /// <summary>Delivers the callbacks posted so far to every registered Callback of their type.</summary>
        public static void RunCallbacks()
        {
            for (int n = posted.Count; n > 0 && posted.Count > 0; n--)
                posted.Dequeue()();
        }

        /// <summary>Drops pending calls and callbacks; the account stays in its file and registered Callbacks stay.</summary>
        public static void Shutdown()
        {
            initialized = false;
            results.Clear();
            posted.Clear();
        }

        /// <summary>Writes the account to its file; called on each change.</summary>
        internal static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(AccountFile));
            File.WriteAllText(AccountFile, JsonConvert.SerializeObject(new Account()));
        }

        internal static SteamAPICall_t Answer(object result)
        {
            results[++lastCall] = result;
            return new SteamAPICall_t(lastCall);
        }

        internal static bool Take(SteamAPICall_t call, out object result) => results.Remove(call.m_SteamAPICall, out result);

        internal static void Post<T>(T data) => Post(() => Callback<T>.Dispatch(data));

        internal static void Post(Action dispatch) => posted.Enqueue(dispatch);
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        static readonly List<Callback<T>> registered = new List<Callback<T>>();
        DispatchDelegate func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T> { func = func };
            registered.Add(callback);
            return callback;
        }

        internal static void Dispatch(T data)
        {
            foreach (var callback in registered.ToArray())
                callback.func(data);
        }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        APIDispatchDelegate func;
        ulong call;

        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T> { func = func };

        /// <summary>Waits for the call's stored result (an unknown call: an IO failure), which SteamAPI.RunCallbacks hands over. As in Steamworks.NET, a CallResult waits for one call at a time, so Set drops the call it was waiting for; and the client holds no reference to it, so one that nothing holds is collected (its finalizer unregisters it) and never hears its answer.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
                this.func = func;
            call = hAPICall.m_SteamAPICall;
            var self = new WeakReference<CallResult<T>>(this);
            SteamAPI.Post(() =>
            {
                bool known = SteamAPI.Take(hAPICall, out object result) && result is T;
                if (self.TryGetTarget(out var target) && target.call == hAPICall.m_SteamAPICall)
                {
                    target.call = 0;
                    target.func?.Invoke(known ? (T)result : default, !known);
                }
            });
        }
    }

    public static class SteamUtils
    {
        internal const uint AppId = 0;
        public static AppId_t GetAppID() => new AppId_t(AppId);
    }

    public static class SteamUser
    {
        internal static readonly CSteamID Local = new CSteamID(76561198000000001UL);
        public static CSteamID GetSteamID() => Local;
    }

    public static class SteamFriends
    {
        internal static readonly Dictionary<ulong, string> names = new Dictionary<ulong, string>();

        /// <summary>"[unknown]" for a user this client has not met.</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend) => names.TryGetValue(steamIDFriend.m_SteamID, out var name) ? name : "[unknown]";

        /// <summary>False when the name is already known; otherwise posts PersonaStateChange_t.</summary>
        public static bool RequestUserInformation(CSteamID steamIDUser, bool bRequireNameOnly)
        {
            if (names.ContainsKey(steamIDUser.m_SteamID))
                return false;
            SteamAPI.Post(new PersonaStateChange_t { m_ulSteamID = steamIDUser.m_SteamID });
            return true;
        }

        internal static void Meet(ulong steamId, string name) => names[steamId] = name;

        internal static void Clear()
        {
            names.Clear();
            Meet(SteamUser.Local.m_SteamID, "Player");
        }

        static SteamFriends() => Clear();
    }

    public static class SteamUserStats
    {
        internal static readonly HashSet<string> achieved = new HashSet<string>(), stored = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            if (achieved.Add(pchName))
                SteamAPI.Save();
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        /// <summary>Posts UserAchievementStored_t for each achievement set since the last store.</summary>
        public static bool StoreStats()
        {
            bool changed = false;
            foreach (var name in achieved)
                if (stored.Add(name))
                {
                    changed = true;
                    SteamAPI.Post(new UserAchievementStored_t { m_nGameID = SteamUtils.AppId, m_rgchAchievementName = name });
                }
            if (changed)
                SteamAPI.Save();
            return true;
        }

        internal static void Clear()
        {
            achieved.Clear();
            stored.Clear();
        }
    }
}
