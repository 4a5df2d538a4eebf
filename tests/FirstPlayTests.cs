// Job J3: the first-play (FTUX) funnel reaches the analytics stand-in.
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class FirstPlayTests
{
    static void Controller()
    {
        var go = new GameObject("FTUXController");
        Object.DontDestroyOnLoad(go);
        go.AddComponent<FTUXController>();
        Engine.Step();
    }

    /// <summary>
    /// On the first play each step is reported once (start, gameplay, an area, the ending, play in
    /// the gallery, which closes the funnel); the next launch reports nothing.
    /// </summary>
    [Fact]
    public void FirstPlayStepsReachAnalyticsOnce()
    {
        TestGame.Boot();
        var log = Log();
        Controller();
        var hero = Play();
        var area = Inactive("ThroneRoom");
        area.AddComponent<BoxCollider2D>();
        Set(area.AddComponent<FTUXComponent>(), "eventType", FTUXEventTypes.EnterThroneRoom);
        area.AddComponent<FTUXArea>();
        area.SetActive(true);
        Engine.Step();
        Touch(area.transform, hero);
        Touch(area.transform, hero);
        GameplayDirector.LoadEnding(EndingTypes.FallIntoLava);
        Wait(2);
        var play = new GameObject("PlayButton");
        Set(play.AddComponent<FTUXComponent>(), "eventType", FTUXEventTypes.PressPlayInGallery);
        Engine.Step();
        play.GetComponent<FTUXComponent>().TriggerEvent();
        Engine.Step();

        Assert.Equal(new[] { "StartGame", "GameplayLoaded", "EnterThroneRoom", "EndingReached", "PressPlayInGallery" },
            log.Where(l => l.StartsWith("[Analytics] FTUX")).Select(l => l.Substring("[Analytics] FTUX {id=".Length).TrimEnd('}')));
        Assert.Null(Object.FindObjectOfType<FTUXController>());

        // The next launch, on the same save folder.
        Engine.Reset();
        Atto.Core.Clear();
        Bootstrap.Start();
        log = Log();
        Controller();
        Play();
        Assert.DoesNotContain(log, l => l.StartsWith("[Analytics] FTUX"));
    }
}
