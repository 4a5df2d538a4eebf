// Stand-in for Steamworks.NET's sample script SteamManager (global namespace): made on first use and kept across scenes; SteamAPI.Init always succeeds; it runs SteamAPI.RunCallbacks every frame, and SteamAPI.Shutdown when destroyed (after Engine.Reset, the next Init reads the account of the data folder then in use).
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;
    bool initialized;

    public static bool Initialized
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("SteamManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SteamManager>();
            }
            return instance.initialized;
        }
    }

    void Awake() => initialized = SteamAPI.Init();

    void Update() => SteamAPI.RunCallbacks();

    void OnDestroy() => SteamAPI.Shutdown();
}
