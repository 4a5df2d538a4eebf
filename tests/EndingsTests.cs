// Jobs C1, C2, C5, C7, J1, J2: reaching an ending, watching it, what carries over, the final ending.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static EndingScene;

public class EndingsTests
{
    /// <summary>
    /// C1 and J2: the hero walks into an ending trigger; the ending is saved in the slot, the
    /// analytics event is sent before the unlock, and the game goes to the ending scene.
    /// </summary>
    [Fact]
    public void EndTriggerReachesTheEndingAndSavesIt()
    {
        TestGame.Boot();
        var hero = Gameplay();
        var log = Log();

        var trigger = Inactive("Lava");
        trigger.AddComponent<BoxCollider2D>();
        trigger.AddComponent<EndLauncher>().ending = EndingTypes.FallIntoLava;
        var endTrigger = trigger.AddComponent<EndTrigger>();
        trigger.SetActive(true);
        Engine.Step();
        Touch(endTrigger, hero);
        Wait(2);

        Assert.Equal("6.Ending", Scene);
        Assert.Equal(new List<EndingTypes> { EndingTypes.FallIntoLava }, Saved("unlockedEndingsList", new List<EndingTypes>()));
        Assert.Equal((int)EndingTypes.FallIntoLava, Saved("EndingUnlockedInLastRun", 0));
        // Sent before the unlock: it counts this ending as the first one unlocked.
        Assert.Single(log, l => l.StartsWith("[Analytics] EndingUnlocked {ending_type=FallIntoLava, endings_unlocked=1,"));
        Assert.Equal(EndingTypes.FallIntoLava, Atto.Core.Get<IEndingService>().CinematicConfiguration.ending);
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
        Gameplay();
        GameplayDirector.LoadEnding(EndingTypes.StayAfk);
        Wait(2);
        var director = Ending();
        WatchEnding(director);

        Assert.Equal("Taking a Break", director.gameOverText.text);
        Assert.StartsWith("Ending 11 of ", director.endIndexText.text);
        Steamworks.SteamUserStats.GetAchievement("ACH_STAY_AFK", out bool achieved);
        Assert.True(achieved);
        Assert.Equal("3.Gallery", Scene);
        Assert.True(Atto.Core.Get<ISceneService>().GalleryOnlyView);

        Session.SetDiscovered(EndingTypes.StayAfk);
        Gameplay();
        GameplayDirector.LoadEnding(EndingTypes.StayAfk);
        Wait(2);
        WatchEnding(Ending());

        Assert.Equal("4.Loading", Scene);
        Assert.Equal("5.Gameplay", Atto.Core.Get<ISceneService>().CurrentScene);
    }

    /// <summary>
    /// C5: after the lava ending the next run starts with its days passed, its skin and, once the
    /// intro names the hero, its prefix.
    /// </summary>
    [Fact]
    public void NextRunCarriesTheEndingsSkinNameAndDays()
    {
        TestGame.Boot();
        Gameplay();
        GameplayDirector.LoadEnding(EndingTypes.FallIntoLava);
        Wait(2);

        Gameplay();
        GameplayDirector.instance.SetNewRunName();

        Assert.Equal(1, Progression.TotalDaysPassed);
        Assert.Equal(HeroSkinTypes.Burnt, Atto.Core.Get<IHeroSkinsService>().Current.HeroSkinTypesID);
        Assert.Equal("burnt", Saved("hero_prefixKey", ""));
        Assert.Equal("Hero the Burnt", Atto.Core.Get<ILocalizationParametersService>()[LocalizationParameterKeys.hero]);
    }
}
