/*
 * Tests that progression is kept per save slot, that unlocked endings reach Steam achievements on
 * the next boot, and that the players' ending statistic falls as more endings are counted. The
 * progress kept per slot covers endings, milestones, hints, the current jail and play time.
 * SelectSlot changes the slot and then reloads progression, so every read after it sees that
 * slot's saved data.
 */
using System.Collections.Generic;
using Atto;
using Steamworks;
using Xunit;

public class ProgressionTests
{
    static void SelectSlot(int slot)
    {
        Core.Get<ISaveSlotService>().CurrentSlot = slot;
        // Reload has to follow the slot change; without it the service would still hold the
        // previous slot's progress in memory.
        Core.Get<IProgressionService>().Reload();
    }

    [Fact]
    public void ProgressIsSavedInTheCurrentSlotOnly()
    {
        TestGame.Boot();
        var progression = Core.Get<IProgressionService>();
        SelectSlot(2);
        progression.UnlockEnding(EndingTypes.StayAfk);
        progression.UnlockMilestone(MilestoneTypes.KillAllCats);
        progression.CollectHint(0);
        progression.CurrentJail = 3;

        SelectSlot(1);
        Assert.Empty(progression.UnlockedEndings);
        Assert.False(progression.IsMilestoneUnlocked(MilestoneTypes.KillAllCats));
        Assert.Equal(-1, progression.CurrentJail);
        Assert.Equal(EndingTypes.None, progression.EndingUnlockedInLastRun.endingType);

        SelectSlot(2);
        Assert.Equal(new List<EndingTypes> { EndingTypes.StayAfk }, progression.UnlockedEndings);
        Assert.Equal(EndingTypes.StayAfk, progression.EndingUnlockedInLastRun.endingType);
        // No days are added in this test, yet slot 2 is expected to report 7 days passed after its
        // one ending.
        Assert.Equal(7, progression.TotalDaysPassed);
        Assert.True(progression.IsMilestoneUnlocked(MilestoneTypes.KillAllCats));
        // After hint 0 was collected, asking for three hints gives the indices 1 and 2.
        Assert.Equal(new List<int> { 1, 2 }, progression.GetAvailableHints(3));
        Assert.True(progression.HasHint(progression.GetAllEndings()[0].endingType));
        Assert.Equal(3, progression.CurrentJail);
    }

    [Fact]
    public void OnlyATimeAttackSlotKeepsItsPlayTime()
    {
        TestGame.Boot();
        var progression = Core.Get<IProgressionService>();
        SelectSlot(0);
        progression.SetTimeAttack(true);
        progression.AddTimePlaying(30);
        SelectSlot(1);
        progression.AddTimePlaying(30);

        SelectSlot(0);
        // Slot 0 had time attack turned on, so its 30 seconds survive the switch to slot 1; slot 1
        // did not, so it reads 0.
        Assert.Equal(30, progression.GetCurrentTimePlaying());
        SelectSlot(1);
        Assert.Equal(0, progression.GetCurrentTimePlaying());
    }

    [Fact]
    public void UnlockedEndingsReachSteamAsAchievementsWhenTheGameLoads()
    {
        TestGame.Boot();
        Core.Get<IProgressionService>().UnlockEnding(EndingTypes.HundredMinionsMassacre);

        // The ending is checked on Steam only after a second boot on the same data, where the game
        // loads and reports saved endings.
        TestGame.Boot(sameData: true);

        SteamUserStats.GetAchievement("ACH_HUNDRED_MINIONS_MASSACRE", out bool achieved);
        Assert.True(achieved);
    }

    [Fact]
    public void PlayersStatisticFallsWithEachEnding()
    {
        TestGame.Boot();
        var statistic = Core.Get<IStatisticService>();
        // With 0 endings the percentage is about 100, and with 10 it is about 66.5; the ranges
        // allow for float rounding.
        Assert.InRange(statistic.PlayersEndingsUnlockedPercentage(0), 99.5f, 100f);
        Assert.InRange(statistic.PlayersEndingsUnlockedPercentage(10), 66.1f, 66.85f);
    }
}
