using System;
using UnityEngine;
using Xunit;
using static Scene;

/// <summary>The world's objects that end a run by their own rules, each in a fresh run.</summary>
public class ScriptedEndingsTests
{
    [Fact]
    public void WorldObjectsEndTheRunByTheirRules()
    {
        // The wrong lever shows both spikes and crushes the hero from the side it stands on.
        Reaches(EndingTypes.WrongLever, hero =>
        {
            var spikes = Spikes(new Vector3(3, 0, 0));
            Lever(spikes);
            Assert.True(spikes.rightSpike.transform.GetChild(0).gameObject.activeSelf);
        });
        Reaches(EndingTypes.WrongLever2, hero => Lever(Spikes(new Vector3(-3, 0, 0))));

        // A hazard that names no killer takes the hero's health without ending the run.
        Reaches(EndingTypes.None, hero =>
        {
            var log = Log();
            Touch(Component<PlatformerPro.EnemyHitBox>("Hazard", "damageAmount", 3), hero);
            Assert.Equal(0, hero.GetComponent<PlatformerPro.CharacterHealth>().CurrentHealth);
            Assert.DoesNotContain(log, l => l.Contains("Exception"));
        });

        // A fall that waits for the hero to stay in it: no other body sets it off, nor the hero
        // carrying the chicken, and it launches once.
        Reaches(EndingTypes.FallIntoLava, hero =>
        {
            var log = Log();
            var fall = Component<EndTrigger>("Fall", EndingTypes.FallIntoLava, "isFallEnding", true, "triggerType", TriggerType.Stay);
            Touch(fall, Pot().transform, "OnTriggerStay2D");
            hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Chicken));
            Touch(fall, hero, "OnTriggerStay2D");
            Wait(1);
            Assert.Equal(0, Progression.UnlockedEndingsCount);
            hero.RemoveTreasure(ItemTypes.Chicken);
            Touch(fall, hero, "OnTriggerStay2D");
            Touch(fall, hero, "OnTriggerStay2D");
            Assert.Single(log, l => l.StartsWith("Ending triggered"));
        });

        // Lava kills, unless a trinket carries the hero to the respawn point.
        Reaches(EndingTypes.FallIntoLava, hero => Touch(Component<LavaArea>("Lava"), hero));
        Reaches(EndingTypes.None, hero =>
        {
            var respawn = Inactive("TrinketRespawn").transform;
            respawn.position = new Vector3(-10, 2, 0);
            var lava = Component<LavaArea>("Lava", "trinketRespawn", respawn);
            hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.LavaTrinket));
            Touch(lava, hero);
            Wait(3);
            Assert.Equal(respawn.position, hero.transform.position);
        });

        // Only the last pot standing ends the run, and only the first ending of a run counts.
        Reaches(EndingTypes.DestroyAllPots, hero =>
        {
            var pots = new[] { Pot(), Pot() };
            pots[0].SendMessage("OnDamage", new Damage { item = ItemTypes.Sword });
            Engine.Step();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PotBraker>());
            pots[1].SendMessage("OnDamage", new Damage { item = ItemTypes.Sword });
            Engine.Step();
            Touch(Component<LavaArea>("Lava"), hero);
        });

        // Weapon kills of arena minions count up to the director's threshold.
        Reaches(EndingTypes.HundredMinionsMassacre, hero =>
        {
            GameplayDirector.instance.minionMassacreThreeshold = 2;
            for (int i = 0; i < 2; i++)
            {
                var minion = Component<CorpseSpawner>("Minion", "canTriggerMassacreEnding", true, "corpsePrefab", Prefab("Corpse"));
                minion.corpsePrefab.AddComponent<Rigidbody2D>();
                minion.SendMessage("OnDamage", new Damage { item = ItemTypes.Sword, source = hero.transform, amount = 1 });
            }
        });

        // The desert gate falls on the princess' escort when the lever lets it go.
        Reaches(EndingTypes.PrincessToDesertGate, hero =>
        {
            var gate = Inactive("Gate");
            var door = gate.AddComponent<BigDoorSwitch>();
            door.switchTransform = Child<Transform>(gate.transform, "Switch");
            door.doorTransform = Child<Transform>(gate.transform, "Door");
            door.doorOpening = door.doorClosing = gate.AddComponent<AudioSource>();
            door.OnDoorClose = new UnityEngine.Events.UnityEvent();
            gate.SetActive(true);
            Engine.Step();
            // The hero rides the switch while other bodies come and go, until stepping off.
            Touch(door, hero, "OnTriggerStay2D");
            var pot = Pot().transform;
            Touch(door, pot, "OnTriggerStay2D");
            Leave(door, pot);
            Assert.Same(gate.transform, hero.transform.parent);
            Leave(door, hero);
            Assert.Null(hero.transform.parent);
            gate.SendMessage("Activate_");
        });

        // A faulty cannon fails the hero who carries the anvil; a shotgun makes it fire anyway.
        Reaches(EndingTypes.FaultyCannonShot, hero => Fire(hero, ItemTypes.Anvil));
        Reaches(EndingTypes.None, hero =>
        {
            Fire(hero, ItemTypes.Anvil, ItemTypes.Shotgun);
            Wait(5);
            Assert.Equal(new Vector3(12, 0, 0), hero.transform.position);
        });

        // The troll spikes lunge at the hero.
        Reaches(EndingTypes.TriggerTrollSpikes, hero =>
        {
            var spikes = Component<TrollSpikes>("TrollSpikes", "bloodParticles", Prefab("Blood"));
            spikes.SendMessage("Activate_");
        });

        // The troll platform carries the hero away once it stops.
        Reaches(EndingTypes.TriggerTrollSpikes, hero =>
        {
            var go = Inactive("TrollPlatform");
            go.AddComponent<EndLauncher>().ending = EndingTypes.TriggerTrollSpikes;
            go.AddComponent<Platform>().targetPosition = new Vector3(0, 10, 0);
            go.AddComponent<EventServiceTriggerer>().eventToTrigger = new ScreenShakeEvent();
            go.AddComponent<TrollPlatform>();
            go.SetActive(true);
            Engine.Step();
            go.SendMessage("Activate_");
        });

        // Lying in bed long enough, when its requirement holds, ends the run.
        Reaches(EndingTypes.TakeTheDayOff, hero =>
        {
            var bed = Component<Bed>("Bed");
            bed.endingAfterWaitForSleep = EndingTypes.TakeTheDayOff;
            bed.timeToFallAsleep = 2;
            bed.sleepRequirement = new ItemRequirement { item = ItemTypes.Princess, carried = false };
            Engine.Step();
            Action();
        });

        // The sadism detector takes ten hits spaced apart; the last must be a sword's.
        Reaches(EndingTypes.KillAllFairies, hero => Hit(Component<SadismDetector>("Sadism", "endingAtZeroHealth", EndingTypes.KillAllFairies)));
        Reaches(EndingTypes.None, hero => Hit(Component<SadismDetector>("Sadism", "endingAtZeroHealth", EndingTypes.Recursion)));

        // Counting jumps: each landing in the area counts; the limit ends the run.
        Reaches(EndingTypes.Recursion, hero =>
        {
            var area = Component<JumpCounterArea>("Jumps", EndingTypes.Recursion, "maxJumps", 3);
            for (int i = 0; i < 3; i++)
            {
                hero.character.SetVelocityY(-1);
                Touch(area, hero);
                Engine.Step();
            }
        });

        // A bomb placed by a boulder blows it up when the fuse burns out.
        Reaches(EndingTypes.CrushedByOwnStuff, hero =>
        {
            hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Bomb));
            var rocks = Inactive("Rocks");
            var boulder = Child<Boulder>(rocks.transform, "Boulder");
            boulder.endingOnExplode = EndingTypes.CrushedByOwnStuff;
            rocks.SetActive(true);
            Engine.Step();
            Touch(boulder, hero);
            Action();
        });

        // Healing back to full health in the fairies' fountain.
        Reaches(EndingTypes.OverhealByFairies, hero =>
        {
            var fountain = Component<HealArea>("Fountain");
            Wait(3.5f);
            hero.GetComponent<PlatformerPro.CharacterHealth>().Damage(new PlatformerPro.DamageInfo(1, PlatformerPro.DamageType.Normal, Vector2.zero));
            fountain.SendMessage("OnTriggerStay2D", hero.GetComponent<Collider2D>());
        });

        // Hugs with Mr. Hugs: a minion's own ending, or the fake princess' bite.
        Reaches(EndingTypes.KillAllFairies, hero => Hug(hero, Component<HuggableMinion>("Minion", "hugEndingType", EndingTypes.KillAllFairies)));
        Reaches(EndingTypes.UltimateEnding, hero =>
        {
            var princess = Component<FakePrincess>("FakePrincess", EndingTypes.UltimateEnding);
            princess.gameObject.AddComponent<Animator>();
            Set(princess, "noScreamSource", princess.GetComponent<AudioSource>(), "screamSource", princess.GetComponent<AudioSource>());
            Engine.Step();
            Hug(hero, princess);
            Wait(2);
            Assert.False(hero.gameObject.activeSelf);
        });

        // Standing still in cold water.
        Reaches(EndingTypes.StayInTheWater, hero =>
        {
            var water = Component<SwimAreaHypothermia>("ColdWater", EndingTypes.StayInTheWater, "timeToTriggerEnding", 3f);
            Touch(water, hero);
            Wait(4);
        });
    }

    /// <summary>A fresh run; the ending, if any, is unlocked a few seconds after the setup.</summary>
    static void Reaches(EndingTypes ending, Action<Hero> setup)
    {
        var hero = World();
        setup(hero);
        Wait(6);
        var unlocked = Progression.UnlockedEndingsCount;
        if (ending == EndingTypes.None)
        {
            Assert.Equal(0, unlocked);
            return;
        }
        Assert.True(Unlocked(ending), ending + " was not reached");
        Assert.Equal(1, unlocked);
        Assert.Equal("6.Ending", Current);
    }

    static T Component<T>(string name, params object[] namesAndValues) where T : Component => Component<T>(name, EndingTypes.None, namesAndValues);

    /// <summary>An object with its sprite, collider and sound, and an end launcher when given an ending.</summary>
    static T Component<T>(string name, EndingTypes launches, params object[] namesAndValues) where T : Component
    {
        var go = Inactive(name);
        if (launches != EndingTypes.None)
            go.AddComponent<EndLauncher>().ending = launches;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<AudioSource>();
        var c = Set(go.AddComponent<T>(), namesAndValues);
        go.SetActive(true);
        return c;
    }

    static SpikesManager Spikes(Vector3 position)
    {
        var spikes = Component<SpikesManager>("Spikes");
        spikes.transform.position = position;
        spikes.leftSpike = Child<Transform>(spikes.transform, "Left").gameObject;
        Child<Transform>(spikes.leftSpike.transform, "Spike").gameObject.SetActive(false);
        spikes.rightSpike = Child<Transform>(spikes.transform, "Right").gameObject;
        Child<Transform>(spikes.rightSpike.transform, "Spike").gameObject.SetActive(false);
        return spikes;
    }

    /// <summary>A lever wired to the target; touching it pulls it.</summary>
    static void Lever(Component target)
    {
        var lever = Component<Switch>("Lever");
        lever.target = target.gameObject;
        Engine.Step();
        Touch(lever, Inactive("Stone").AddComponent<BoxCollider2D>());
    }

    static void Fire(Hero hero, params ItemTypes[] items)
    {
        foreach (var item in items)
            hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(item));
        var cannon = Component<Cannon>("Cannon");
        cannon.path = cannon.gameObject.AddComponent<DG.Tweening.DOTweenPath>();
        cannon.path.wps.AddRange(new[] { new Vector3(8, 6, 0), new Vector3(12, 0, 0) });
        cannon.ps = cannon.gameObject.AddComponent<ParticleSystem>();
        cannon.trail = Child<Transform>(cannon.transform, "Trail").gameObject;
        cannon.shootSoundSource = cannon.fiuuuSoundSource = cannon.GetComponent<AudioSource>();
        cannon.itemsToLaunch = new ItemTypes[0];
        cannon.requirementsToFail = new ITriggerRequirement[] { new ItemRequirement { item = ItemTypes.Anvil } };
        Engine.Step();
        Touch(cannon, hero);
    }

    /// <summary>The hero, holding Mr. Hugs, hugs what stands a few units ahead.</summary>
    static void Hug(Hero hero, Component target)
    {
        hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.MrHugs));
        target.transform.position = new Vector3(4, 0, 0);
        Action();
    }

    static void Hit(SadismDetector detector)
    {
        for (int i = 0; i < 10; i++)
        {
            Wait(0.3f);
            detector.SendMessage("OnDamage", new Damage { item = ItemTypes.Sword });
        }
    }
}
