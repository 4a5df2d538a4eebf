/*
 * Unlocks Steam achievements named after ending types and stores them through SteamUserStats when
 * Steam is initialized. Endings handed to SynchronizeEndingAchievements are queued. They are set
 * only when a stats-received callback for this game reports success, after which stats are stored
 * if anything was queued or an earlier store failed.
 */
using System.Collections.Generic;
using Atto.Services;
using Steamworks;
using System;

public class SteamAchievementsProvider : IAchievementService 
{
    private const UInt64 GAME_ID = 0UL;
    private ILogService log;

    protected Callback<UserAchievementStored_t> OnUserAchievementStored;
    protected Callback<UserStatsReceived_t> OnUserStatsReceived;

    /// <summary>
    /// Set when a store call fails or a sync had queued endings, so the next successful stats
    /// callback stores again.
    /// </summary>
    private bool statsToStore;

    private List<EndingTypes> endingsToSynchronize;

    public SteamAchievementsProvider()
    {
        log = Atto.Core.Log;
        endingsToSynchronize = new List<EndingTypes>();

        SubscribeCallbacks();
    }

    public void UnlockAchievement(EndingTypes type)
    {
        if (SteamManager.Initialized && SetAchievement(type))
            StoreSteamStats();
    }

    public void SynchronizeEndingAchievements(List<EndingTypes> unlockedEndings)
    {
        endingsToSynchronize.AddRange(unlockedEndings);
    }

    #region Private methods

    private void SubscribeCallbacks()
    {
        // Without Steam no callbacks are registered, so queued endings wait with nothing to
        // process them.
        if (!SteamManager.Initialized)
            return;

        OnUserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
        OnUserStatsReceived = Callback<UserStatsReceived_t>.Create(OnStatsReceived);
    }

    private void SynchronizeAchievements()
    {
        foreach (var ending in endingsToSynchronize)
        {
            SetAchievement(ending);
        }
        // Counts queued endings, not successful sets, so a batch where every set failed still
        // triggers a store.
        statsToStore = endingsToSynchronize.Count > 0;
        endingsToSynchronize.Clear();
    }

    private bool SetAchievement(EndingTypes ending)
    {
        if (ending == EndingTypes.None)
            return false;

        string id = ToAchievementID(ending);

        if (!SteamUserStats.SetAchievement(id))
        {
            // The failure is logged and reported as false, so UnlockAchievement skips storing.
            log.Warning("SteamUserStats.GetAchievement failed for Achievement {0}. Is it registered in the Steam Partner site?", id);
            return false;
        }

        return true;
    }

    private void StoreSteamStats()
    {
        if (!SteamUserStats.StoreStats())
        {
            statsToStore = true;
        }
    }

    private string ToAchievementID(EndingTypes ending)
    {
        // The id is "ACH_" plus the ending's name passed through ToSnakeCase and upper-cased.
        return "ACH_" + ending.ToString().ToSnakeCase().ToUpper();
    }

    #endregion

    #region Callbacks

    private void OnAchievementStored(UserAchievementStored_t callback)
    {
        if (SteamManager.Initialized && GAME_ID == callback.m_nGameID)
        {
            log.Debug("Achievement '{0}' unlocked!", callback.m_rgchAchievementName);
        }
    }

    private void OnStatsReceived(UserStatsReceived_t callback)
    {
        if (SteamManager.Initialized && GAME_ID == callback.m_nGameID)
        {
            if (callback.m_eResult == EResult.k_EResultOK)
            {
                log.Debug("Steam user stats received!");
                SynchronizeAchievements();
                if (statsToStore)
                {
                    SteamUserStats.StoreStats();
                    statsToStore = false;
                }
            }
        }
    }

    #endregion
}
