// Job C4: respawn at a whistle pedestal, or get the black-hole ending.
using TMPro;
using UnityEngine;
using Xunit;
using static Scene;

public class WhistleTests
{
    /// <summary>The pedestals of a level, children of their manager, each with its respawn point.</summary>
    static PedestalManager Pedestals()
    {
        var manager = Inactive("Pedestals");
        manager.AddComponent<AudioSource>();
        for (int i = 0; i < 2; i++)
        {
            var pedestal = Inactive("Pedestal" + i, manager.transform);
            pedestal.AddComponent<BoxCollider2D>();
            pedestal.AddComponent<Animator>();
            var point = new GameObject("RespawnPoint").transform;
            point.position = new Vector3(10 * (i + 1), 2, 0);
            Set(pedestal.AddComponent<WhistlePedestal>(), "respawnPoint", point, "particles", pedestal.AddComponent<ParticleSystem>());
            pedestal.SetActive(true);
        }
        manager.AddComponent<PedestalManager>();
        manager.SetActive(true);
        return manager.GetComponent<PedestalManager>();
    }

    /// <summary>The whistle-of-time scene's director, with its message and tornado.</summary>
    static WhistleOfTimeCinematicDirector WhistleScene()
    {
        MainCamera();
        var go = Inactive("WhistleOfTime");
        var director = Set(go.AddComponent<WhistleOfTimeCinematicDirector>(), "message", Child<TextMeshProUGUI>(go.transform, "Message"),
            "text", new LocalizeString { key = "narrations/whistleoftime" }, "tornado", Inactive("Tornado"),
            "blackHoleEnding", EndingTypes.Recursion);
        go.SetActive(true);
        return director;
    }

    /// <summary>
    /// The hero plays the whistle at a pedestal, which becomes the respawn; after each ending the
    /// whistle scene brings the hero back there, until the third time in a row, which ends in the
    /// black hole (Recursion).
    /// </summary>
    [Fact]
    public void WhistlePedestalRespawnsThenTheBlackHoleEnds()
    {
        TestGame.Boot();
        var hero = Play(ItemTypes.Whistle);
        var pedestal = Pedestals().transform.GetChild(1).GetComponent<WhistlePedestal>();
        Engine.Step();
        Touch(pedestal, hero);
        Assert.Same(pedestal, hero.Interactable);
        Press(KeyCode.Z);

        Assert.True(Session.HasRespawn());
        Assert.Equal(1, Session.GetRespawn().respawnId);
        Assert.Equal(new Vector2(20, 2), Session.GetRespawn().point);
        Assert.Contains(ItemTypes.Whistle, Session.GetRespawn().items);
        Assert.False(pedestal.IsInteractionAvailable);

        for (int run = 1; run <= 3; run++)
        {
            GameplayDirector.LoadEnding(EndingTypes.StayAfk);
            Wait(2);
            WatchEnding(Ending());
            Assert.Equal("7.WhistleOfTime", Current);
            Assert.Equal(run, Session.RespawnConsecutiveUses);

            var message = (TextMeshProUGUI)Get(WhistleScene(), "message");
            Wait(10);
            Assert.Equal("The whistle of time sounds. The day starts over at the pedestal.", message.text);
            if (run == 3)
                break;

            Assert.Equal("5.Gameplay", Current);
            pedestal = Pedestals().transform.GetChild(1).GetComponent<WhistlePedestal>();
            hero = Level();
            Assert.Equal(new Vector3(20, 2, 0), hero.transform.position);
            Assert.True(hero.HasItem(ItemTypes.Whistle));
            Assert.False(pedestal.IsInteractionAvailable);
            Assert.False(pedestal.GetComponent<Collider2D>().enabled);
        }

        Assert.Equal("6.Ending", Current);
        Assert.False(Session.HasRespawn());
        Assert.True(Progression.IsEndingUnlocked(EndingTypes.Recursion));
        Assert.Equal(EndingTypes.Recursion, Atto.Core.Get<IEndingService>().CinematicConfiguration.ending);
    }
}
