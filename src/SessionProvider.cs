/*
 * Keeps per-session state that is not saved. This covers which endings were discovered, had hints
 * shown or had their intro text read, along with the active respawn point, the respawn ids already
 * used, and counters for runs and consecutive respawns. Ending flags are rebuilt from the
 * progression service at construction and again whenever progression is reloaded, which also
 * resets the run count. The scene service is fetched lazily.
 */
using Atto;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SessionProvider : ISessionService
{
    private class EndingSessionData 
    {
        public bool discovered;
        public bool initialTextReaded;
        public bool hintDiscovered;
    }

    private readonly Dictionary<EndingTypes, EndingSessionData> endingSessionData = new Dictionary<EndingTypes, EndingSessionData>();

    private RespawnState respawn;

    public int RespawnConsecutiveUses { get; private set; }
    public int Runs { get; private set; }

    private int consecutiveUses = 0;

    private HashSet<int> respawnsUsed = new HashSet<int>();

    private bool lastEndingViewedIsUnlocked;

    private IProgressionService progression;

    private ISceneService _scenes;

    /// <summary>
    /// Resolved on first use; SceneProvider's constructor in turn asks for the session service, so
    /// neither constructor needs the other to exist yet.
    /// </summary>
    private ISceneService scenes
    {
        get { 
            if (_scenes == null )
                _scenes = Core.Get<ISceneService>();
            return _scenes;
        }
    }

    public SessionProvider()
    {
        progression = Core.Get<IProgressionService>();

        InitializeData();

        progression.onProgressionLoaded += InitializeData;
        
    }

    private void InitializeData()
    {
        // None gets an entry with all flags false, so lookups for it, such as a last run with no
        // ending, find a value.
        endingSessionData[EndingTypes.None] = new EndingSessionData();

        EndingTypes ending;
        foreach (var endingData in progression.GetAllEndings())
        {
            ending = endingData.endingType;
             
            bool discovered = progression.IsEndingUnlocked(ending);

            // A discovered ending's intro counts as read unless it is the one unlocked in the last
            // run, so that ending's text still shows once.
            endingSessionData[ending] = new EndingSessionData()
            {
                discovered = discovered,
                hintDiscovered = progression.HasHint(ending),
                initialTextReaded = discovered && progression.EndingUnlockedInLastRun.endingType != ending
            };
        }

        lastEndingViewedIsUnlocked = false;

        ResetRunCounter();
    }

    private void ResetRunCounter()
    {
        Runs = 0;
    }

    public void LastEndingViewedIsUnlocked(bool value)
    {
        lastEndingViewedIsUnlocked = value;
    }

    public bool IsInitialTextReaded(EndingTypes ending) => endingSessionData[ending].initialTextReaded;
 
    public void SetCinematicTextReaded(EndingTypes ending) => endingSessionData[ending].initialTextReaded = true;

    public string GetCinematicText()
    {
        EndingTypes lastRunEnding = progression.EndingUnlockedInLastRun.endingType;

        // A random default text is used only when the last run's ending intro was already read,
        // the ending just viewed was unlocked, and the player comes from the ending scene;
        // otherwise the ending's next intro text is returned.
        if (IsInitialTextReaded(lastRunEnding) && lastEndingViewedIsUnlocked && scenes.PreviousScene == "6.Ending")
        {
            return InitialTextDefaults.GetRandomText();
        }

        return progression.EndingUnlockedInLastRun.NextIntroText;
    }

    public bool IsDiscovered(EndingTypes ending) => endingSessionData[ending].discovered;

    /// <summary>
    /// Relies on each unlocked ending having an entry from InitializeData; with no unlocked endings
    /// All returns true.
    /// </summary>
    public bool HasAllEndingsUnlockedDiscovered() => Core.Get<IProgressionService>().UnlockedEndings.All(ending => endingSessionData[ending].discovered);
    
    public void SetDiscovered(EndingTypes ending)
    {
        endingSessionData[ending].discovered = true;
        endingSessionData[ending].hintDiscovered = true;
    }

    public bool IsHintDiscovered(EndingTypes ending) => endingSessionData[ending].hintDiscovered;

    public void SetHintDiscovered(EndingTypes ending) => endingSessionData[ending].hintDiscovered = true;

    public RespawnState GetRespawn() => respawn;

    public void SetRespawn(RespawnState respawn)
    {
        this.respawn = respawn;
    }

    public void ResetRespawnData()
    {
        RemoveRespawn();
        respawnsUsed.Clear();
    }

    public bool HasRespawn() => respawn != null;

    public bool IsRespawnUsed(int id) => respawnsUsed.Contains(id);

    public void SetRespawnUsed(int id)
    {
        respawnsUsed.Add(id);
    }

    public void RemoveRespawn()
    {
        respawn = null;
    }

    /// <summary>
    /// Returns a new list, so callers cannot change the used set through it.
    /// </summary>
    public List<int> GetRespawnsUsed() => new List<int>(respawnsUsed);

    public void IncreaseRespawnUses()
    {
        RespawnConsecutiveUses += 1;
    }

    public void ResetRespawnUses()
    {
        RespawnConsecutiveUses = 0;
    }

    public void AddRun()
    {
        Runs += 1;
    }
}
