// Jobs C1, C2, C5, C7, J1, J2: reaching an ending, watching it, what carries over, the final ending.
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using Xunit;
using static Scene;

public class EndingsTests
{
    /// <summary>
    /// C1 and J2: the hero walks into an ending trigger; the ending is saved in the slot, the
    /// analytics event is sent before the unlock (only the first time), and the game goes to the
    /// ending scene.
    /// </summary>
    [Fact]
    public void EndTriggerReachesTheEndingAndSavesIt()
    {
        TestGame.Boot();
        var hero = Play();
        var log = Log();

        var trigger = Inactive("Lava");
        trigger.AddComponent<BoxCollider2D>();
        trigger.AddComponent<EndLauncher>().ending = EndingTypes.FallIntoLava;
        var endTrigger = trigger.AddComponent<EndTrigger>();
        trigger.SetActive(true);
        Engine.Step();
        Touch(endTrigger, hero);
        Wait(2);

        Assert.Equal("6.Ending", Current);
        Assert.Equal(new List<EndingTypes> { EndingTypes.FallIntoLava }, Saved("unlockedEndingsList", new List<EndingTypes>()));
        Assert.Equal((int)EndingTypes.FallIntoLava, Saved("EndingUnlockedInLastRun", 0));
        // Sent before the unlock: it counts this ending as the first one unlocked.
        Assert.Single(log, l => l.StartsWith("[Analytics] EndingUnlocked {ending_type=FallIntoLava, endings_unlocked=1,"));
        Assert.Equal(EndingTypes.FallIntoLava, Atto.Core.Get<IEndingService>().CinematicConfiguration.ending);

        // The next run reaches it again by acting on an ending area: no second analytics event.
        log = Log();
        hero = Play();
        var area = Inactive("LavaEdge");
        area.AddComponent<BoxCollider2D>();
        area.AddComponent<EndLauncher>().ending = EndingTypes.FallIntoLava;
        var actionable = area.AddComponent<ActionableEnding>();
        area.SetActive(true);
        Engine.Step();
        Touch(actionable, hero);
        Assert.Same(actionable, hero.Interactable);
        Press(KeyCode.Z);
        Wait(2);

        Assert.Equal("6.Ending", Current);
        Assert.True(Atto.Core.Get<IEndingService>().CinematicConfiguration.skippable);
        Assert.DoesNotContain(log, l => l.StartsWith("[Analytics] EndingUnlocked"));
    }

    /// <summary>
    /// C2 and J1: the ending scene shows the ending reached, records its Steam achievement when a
    /// key is pressed, and leaves to the view-only gallery, or back to play once every unlocked
    /// ending has been seen in the gallery.
    /// </summary>
    [Fact]
    public void EndingSceneRecordsTheAchievementAndLeaves()
    {
        TestGame.Boot();
        Play();
        GameplayDirector.LoadEnding(EndingTypes.StayAfk);
        Wait(2);
        var director = Ending();
        WatchEnding(director);

        Assert.Equal("Taking a Break", director.gameOverText.text);
        Assert.Equal("Ending 11 of 17", director.endIndexText.text);
        Steamworks.SteamUserStats.GetAchievement("ACH_STAY_AFK", out bool achieved);
        Assert.True(achieved);
        Assert.Equal("3.Gallery", Current);
        Assert.True(Atto.Core.Get<ISceneService>().GalleryOnlyView);

        Session.SetDiscovered(EndingTypes.StayAfk);
        Play();
        GameplayDirector.LoadEnding(EndingTypes.StayAfk);
        Wait(2);
        WatchEnding(Ending());

        Assert.Equal("4.Loading", Current);
        Assert.Equal("5.Gameplay", Atto.Core.Get<ISceneService>().CurrentScene);
    }

    /// <summary>
    /// C2: an ending reached again is skippable; the key that skips it, at the end as well, leaves
    /// the scene once and takes off the skin the ending put on.
    /// </summary>
    [Fact]
    public void SkippedEndingLeavesOnceAndGivesTheSkinBack()
    {
        TestGame.Boot();
        Progression.UnlockEnding(EndingTypes.HundredMinionsMassacre);
        Play();
        GameplayDirector.LoadEnding(EndingTypes.HundredMinionsMassacre);
        Wait(2);
        var exits = Count<E_CameraTransitionExit>();
        var director = Ending();
        var skins = Atto.Core.Get<IHeroSkinsService>();
        Engine.Step();
        Assert.Equal(HeroSkinTypes.Minion, skins.Current.HeroSkinTypesID);
        WatchEnding(director);

        Assert.Equal("3.Gallery", Current);
        Assert.Equal(1, exits());
        Assert.Equal(HeroSkinTypes.Normal, skins.Current.HeroSkinTypesID);
    }

    /// <summary>
    /// C5: after the lava ending the next run starts with its days passed, its skin and, once the
    /// intro names the hero, its prefix.
    /// </summary>
    [Fact]
    public void NextRunCarriesTheEndingsSkinNameAndDays()
    {
        TestGame.Boot();
        Play();
        GameplayDirector.LoadEnding(EndingTypes.FallIntoLava);
        Wait(2);

        Play();
        GameplayDirector.instance.SetNewRunName();

        Assert.Equal(1, Progression.TotalDaysPassed);
        Assert.Equal(HeroSkinTypes.Burnt, Atto.Core.Get<IHeroSkinsService>().Current.HeroSkinTypesID);
        Assert.Equal("burnt", Saved("hero_prefixKey", ""));
        Assert.Equal("Hero the Burnt", Atto.Core.Get<ILocalizationParametersService>()[LocalizationParameterKeys.hero]);
    }

    /// <summary>
    /// C7: the ultimate door rises one step per unlocked ending and its tiles mark them; the final
    /// ending's camera path narrates its steps (the variant the picker chose) and launches the
    /// ultimate ending without a transition.
    /// </summary>
    [Fact]
    public void UltimateDoorAndFinalEnding()
    {
        TestGame.Boot();
        Progression.UnlockEnding(EndingTypes.CrushedByOwnStuff);
        Progression.UnlockEnding(EndingTypes.FallIntoLava);
        var hero = Play();

        var doorObject = Inactive("UltimateDoor");
        var door = doorObject.AddComponent<UltimateDoor>();
        door.raisingAudioSource = doorObject.AddComponent<AudioSource>();
        var tiles = new GameObject("Tiles").transform;
        for (int i = 0; i < 3; i++)
            Child<UltimateDoorTile>(tiles).unlockedMarker = Inactive("Marker");
        var doorSwitch = Inactive("Switch");
        doorSwitch.AddComponent<BoxCollider2D>();
        doorSwitch.AddComponent<UltimateDoorSwitch>().ultimateDoor = door;
        doorObject.SetActive(true);
        doorSwitch.SetActive(true);
        Engine.Step();
        for (int i = 0; i < 120; i++)
        {
            Touch(doorSwitch.transform, hero, "OnTriggerStay2D");
            Engine.Step();
        }

        Assert.Equal(11.5f * 2 / 99, doorObject.transform.position.y, 3);
        Assert.Equal(new[] { true, false, true }, tiles.Cast<Transform>().Select(t => t.GetComponent<UltimateDoorTile>().unlockedMarker.activeSelf));

        var narration = EndNarrative(60f);
        var title = Inactive("Title");
        title.AddComponent<CanvasGroup>();
        var titleText = Child<TextMeshProUGUI>(title.transform, "Text");
        Set(title.AddComponent<EndGameTitleManager>(), "text", titleText.gameObject.AddComponent<Localize>());
        title.SetActive(true);

        var cameraPath = FinalEndingPath(
            new EndingSequenceStep { seqTarget = new GameObject("Kingdom").transform, seqTime = 2, narrations = new[] { new LocalizedString { mTerm = "finalending/0/0" } },
                useNarrativeMessage = true, narrativeMessage = new LocalizedString { mTerm = "finalending/title" }, narrativeTime = 2 },
            new EndingSequenceStep { seqTarget = new GameObject("Castle").transform, seqTime = 2, setDarkBg = true,
                narrations = new[] { new LocalizedString { mTerm = "finalending/1/0" }, new LocalizedString { mTerm = "finalending/1/1" } } });
        var path = cameraPath.gameObject;
        Set(path.AddComponent<EndNarrativePicker>(), "cameraEndingPath", cameraPath);
        path.SetActive(true);
        Engine.Step();

        path.GetComponent<EndNarrativePicker>().OnKillPrincess();
        cameraPath.Prepare();
        cameraPath.Run();
        Wait(2);
        Assert.Equal("The darkness is gone from the kingdom.", narration.text);
        Wait(2);
        Assert.Equal("The End", titleText.text);
        Wait(6);

        Assert.True(cameraPath.Complete);
        Assert.Equal("The janitor mopped the castle alone.", narration.text);
        Assert.True(DarkBgController.instance.IsDark);
        Assert.Equal("6.Ending", Current);
        Assert.Contains(EndingTypes.UltimateEnding, Saved("unlockedEndingsList", new List<EndingTypes>()));
    }

    /// <summary>The ending scene's ambience, background and narrator writing at the given speed; returns the narrator's text.</summary>
    static TextMeshProUGUI EndNarrative(float textSpeed)
    {
        new GameObject("Ambient").AddComponent<AmbientManager>();
        new GameObject("Background").AddComponent<DarkBgController>();
        var narrative = Inactive("Narrative");
        narrative.AddComponent<CanvasGroup>();
        var narration = Child<TextMeshProUGUI>(narrative.transform, "Text");
        Set(narrative.AddComponent<EndGameNarrativeManager>(), "TMComponent", narration, "textSpeed", textSpeed, "startDelay", 0.5f);
        narrative.SetActive(true);
        return narration;
    }

    /// <summary>The final ending's camera path over the given steps, launching the ultimate ending; inactive.</summary>
    static CameraEndingPath FinalEndingPath(params EndingSequenceStep[] steps)
    {
        var path = Inactive("FinalEnding");
        path.AddComponent<AudioSource>();
        path.AddComponent<EndLauncher>().ending = EndingTypes.UltimateEnding;
        var cameraPath = path.AddComponent<CameraEndingPath>();
        cameraPath.firstGameobjectActive = Inactive("FirstScene");
        cameraPath.endingSequenceSteps = new List<EndingSequenceStep>(steps);
        return cameraPath;
    }

    /// <summary>C7: at a slow text speed, the next step's narration replaces one still being written.</summary>
    [Fact]
    public void FinalEndingNarrationGivesWayToTheNextStepsOne()
    {
        TestGame.Boot();
        Play();
        var narration = EndNarrative(10f);
        var cameraPath = FinalEndingPath(
            new EndingSequenceStep { seqTarget = new GameObject("Castle").transform, seqTime = 1, narrations = new[] { new LocalizedString { mTerm = "finalending/1/0" } } },
            new EndingSequenceStep { seqTarget = new GameObject("Throne").transform, seqTime = 8, narrations = new[] { new LocalizedString { mTerm = "finalending/6/1" } } });
        cameraPath.gameObject.SetActive(true);
        Engine.Step();

        cameraPath.Prepare();
        cameraPath.Run();
        Wait(7);
        Assert.Equal("The throne is empty.", narration.text);
    }
}
