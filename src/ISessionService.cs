/*
 * Session contract: it counts runs, records which endings had their cinematic text, discovery or
 * hint seen, and keeps respawn data, which is a stored RespawnState, the ids of used respawns, and
 * a counter of consecutive uses with increase and reset calls.
 */
using RSG;
using System.Collections.Generic;

/// <summary>
/// Define all the resources that the game needs to operate (and persists)
/// </summary>
public interface ISessionService
{
    int RespawnConsecutiveUses { get; }
    int Runs { get; }

    void LastEndingViewedIsUnlocked(bool value);
    void SetCinematicTextReaded(EndingTypes ending);
    bool IsInitialTextReaded(EndingTypes ending);
    string GetCinematicText();
    bool IsDiscovered(EndingTypes ending);
    bool HasAllEndingsUnlockedDiscovered();
    void SetDiscovered(EndingTypes ending);
    bool IsHintDiscovered(EndingTypes ending);
    void SetHintDiscovered(EndingTypes ending);
    void AddRun();
    void SetRespawn(RespawnState respawn);
    void RemoveRespawn();
    RespawnState GetRespawn();
    bool HasRespawn();
    void ResetRespawnData();
    void SetRespawnUsed(int id);
    List<int> GetRespawnsUsed();
    void IncreaseRespawnUses();
    void ResetRespawnUses();
}
