// Jobs B4, B5: world objects that change with endings, milestones, items and restrictions; unlocking a milestone.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class ProgressTests
{
    /// <summary>
    /// Creates the object inactive, sets the component's fields from name/value pairs, then
    /// activates it, so the component starts with its configured values rather than defaults.
    /// </summary>
    static T Thing<T>(string name, params object[] fields) where T : Component
    {
        var go = Inactive(name);
        var component = Set(go.AddComponent<T>(), fields);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// B4: objects show, hide or go with the slot's endings, the items the hero comes back with and
    /// restrictions (checked again over time, and in every scene); a star lights per ending.
    /// </summary>
    [Fact]
    public void WorldObjectsFollowProgress()
    {
        TestGame.Boot();
        // FallIntoLava is unlocked before play, so the objects below start with one ending
        // unlocked; StayAfk is added later.
        Progression.UnlockEnding(EndingTypes.FallIntoLava);
        var hero = Play();
        // Without alterationType the object shows when its ending is unlocked, HideIfTrue hides it
        // and DestroyIfTrue destroys it; StayAfk is still locked, so the bench stays and the
        // statue is inactive.
        var shownWithLava = Thing<AlterWithEnding>("Bridge", "endingType", EndingTypes.FallIntoLava);
        var hiddenWithLava = Thing<AlterWithEnding>("Rock", "endingType", EndingTypes.FallIntoLava, "alterationType", ProgressAlterationType.HideIfTrue);
        var goneWithAfk = Thing<AlterWithEnding>("Bench", "endingType", EndingTypes.StayAfk, "alterationType", ProgressAlterationType.DestroyIfTrue);
        var activeWithAfk = Thing<ActiveGameObjectOnEndingUnlock>("Statue", "endingType", EndingTypes.StayAfk);
        var events = new List<bool>();
        var unityEvent = new UnityBoolEvent();
        unityEvent.AddListener(events.Add);
        // The sign's event is expected to fire once with true because its ending is already
        // unlocked when it starts.
        Thing<EventOnEndingUnlock>("Sign", "endingType", EndingTypes.FallIntoLava, "onEndingUnlocked", unityEvent);
        var whistleShrine = Thing<AlterWithItemPickedInLastRun>("Shrine", "item", ItemTypes.Whistle, "alterationType", ProgressAlterationType.DisplayIfTrue);
        // The door needs two unlocked endings and is checked again every 1, so it can open later
        // without any new trigger.
        var twoEndingsDoor = Thing<AlterWithRestrictions>("Door", "checkRepeatedly", 1f,
            "restrictions", new ITriggerRequirement[] { new UnlockedEndingsRequirement { amount = 2 } });
        var banner = Inactive("Banner");
        // The banner survives scene loads and must be shown in every scene except 6.Ending.
        Object.DontDestroyOnLoad(banner);
        Set(banner.AddComponent<AlterWithRestrictionsInEachScene>(),
            "restrictions", new ITriggerRequirement[] { new SceneRequirement { comparator = ComparatorType.NotEquals, sceneName = "6.Ending" } });
        banner.SetActive(true);
        var stars = new GameObject("Stars").transform;
        for (int i = 0; i < 3; i++)
            Child<Image>(stars, "Star" + i).gameObject.AddComponent<ProgressStar>().GetComponent<Image>().color = Color.gray;
        Engine.Step();

        Assert.True(shownWithLava.gameObject.activeSelf);
        Assert.False(hiddenWithLava.gameObject.activeSelf);
        // The != null check uses Unity's overloaded equality, which is false for a destroyed
        // component.
        Assert.True(goneWithAfk != null && goneWithAfk.gameObject.activeSelf);
        Assert.False(activeWithAfk.gameObject.activeSelf);
        Assert.Equal(new[] { true }, events);
        Assert.False(whistleShrine.gameObject.activeSelf);
        Assert.False(twoEndingsDoor.gameObject.activeSelf);
        Assert.True(banner.activeSelf);
        Wait(1);
        Assert.Equal(new[] { Color.gray, Color.gray, Color.white }, stars.Cast<Transform>().Select(t => t.GetComponent<Image>().color));

        // Respawning with the Whistle brings it back from the last run; with StayAfk unlocked
        // there are two endings, and 1.5 covers the door's 1 re-check.
        hero.Respawn(Vector2.zero, new List<ItemTypes> { ItemTypes.Whistle });
        Progression.UnlockEnding(EndingTypes.StayAfk);
        Wait(1.5f);
        Assert.True(whistleShrine.gameObject.activeSelf);
        Assert.True(twoEndingsDoor.gameObject.activeSelf);

        // The banner must hide while 6.Ending is loaded and show again once ExitEnding reaches
        // 3.Gallery.
        GameplayDirector.LoadEnding(EndingTypes.StayAfk);
        Wait(2);
        Assert.Equal("6.Ending", Current);
        Assert.False(banner.activeSelf);
        Atto.Core.Get<ISceneService>().ExitEnding();
        Engine.Step();
        Assert.Equal("3.Gallery", Current);
        Assert.True(banner.activeSelf);

        // Once destroyed, the banner no longer answers scene changes.
        Object.Destroy(banner);
        Engine.Step();
        // The log is captured before GoToTitle, so any exception raised by the scene change can be
        // found in it.
        var log = Log();
        Atto.Core.Get<ISceneService>().GoToTitle();
        Engine.Step();
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }

    /// <summary>
    /// B5: a milestone triggered in the world is saved in the slot and shows what waited for it;
    /// killing the fourth cat unlocks its milestone with a narration.
    /// </summary>
    [Fact]
    public void MilestonesUnlockAndShowWhatWaitsForThem()
    {
        TestGame.Boot();
        Play();
        // Achieved milestones and narrations are recorded from here on, in order.
        var achieved = Record<E_MilestoneAchieved>();
        var narrations = Record<E_Narrate>();
        var prototypeRoom = Thing<AlterWithMilestone>("PrototypeRoom", "milestoneType", MilestoneTypes.GotPrototype);
        var triggerer = Thing<MilestoneTriggerer>("Prototype", "milestone", MilestoneTypes.GotPrototype);
        Engine.Step();
        Assert.False(prototypeRoom.gameObject.activeSelf);

        // Trigger unlocks GotPrototype and the waiting room appears at once, with no step in
        // between.
        triggerer.Trigger();
        Assert.True(prototypeRoom.gameObject.activeSelf);

        var cats = new List<CatKillDetector>();
        for (int i = 0; i < 4; i++)
            cats.Add(Thing<CatKillDetector>("Cat" + i));
        Engine.Step();
        // The first three kills must narrate nothing; only the fourth unlocks KillAllCats, with
        // one narration.
        for (int i = 0; i < 3; i++)
            cats[i].SendMessage("OnKill");
        Assert.Empty(narrations);
        cats[3].SendMessage("OnKill");

        Assert.Equal(new[] { MilestoneTypes.GotPrototype, MilestoneTypes.KillAllCats }, achieved.ConvertAll(e => e.milestone));
        // Both milestones are saved in the slot under unlockedMilestoneList, in the order they
        // were unlocked.
        Assert.Equal(new List<MilestoneTypes> { MilestoneTypes.GotPrototype, MilestoneTypes.KillAllCats }, Saved("unlockedMilestoneList", new List<MilestoneTypes>()));
        Assert.Equal("Four cats gone. You feel a little sad, and a little worse.", Assert.Single(narrations).text);
        // The cage is made after the milestone is already unlocked, so it must hide on its own
        // first step, with no event sent.
        var cage = Thing<AlterWithMilestone>("CatCage", "milestoneType", MilestoneTypes.KillAllCats, "alterationType", ProgressAlterationType.HideIfTrue);
        Engine.Step();
        Assert.False(cage.gameObject.activeSelf);
    }
}
