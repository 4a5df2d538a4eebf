/*
 * Scenario tests for the hero's super form and the darkstone. Each test builds a world with
 * World(), then adds scene objects. Each object is created inactive, its fields are set, and only
 * then is it activated, so its Unity start-up code sees a configured component. The tests drive
 * the hero by touching, leaving and waiting, then assert on hero state, the GameplayDirector
 * singleton, unlocked endings and collected narration texts. Transformation assembles the altar
 * trigger. It points every position slot at the altar's own transform and shares one audio source
 * across all six sound fields.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class HeroFormsTests
{
    [Fact]
    public void TheFourGemsLetTheAltarTurnTheHeroIntoSuperLonk()
    {
        var hero = World();
        var gems = new[] { MilestoneTypes.GotEarthGem, MilestoneTypes.GotWindGem, MilestoneTypes.GotWaterGem, MilestoneTypes.GotFireGem };
        // The requirement lists all four gem milestones. The touch just below comes before any gem
        // is collected, so it must leave the hero in normal form.
        var trigger = Transformation(gems);
        Touch(trigger, hero);
        Wait(1);
        Assert.False(hero.isSuperLonk);

        foreach (var milestone in gems)
        {
            // Each gem is built inactive so its milestone is assigned before it enables. It is
            // then touched, which collects it and unlocks that milestone.
            var gem = Inactive("Gem");
            gem.AddComponent<SpriteRenderer>();
            gem.AddComponent<TetraGemPart>().milestoneToUnlock = milestone;
            gem.SetActive(true);
            Touch(gem.transform, hero);
        }
        // The short wait lets the four pickups settle before the altar is touched again. The
        // 60-second wait covers the whole transformation sequence, after which skin, popup text,
        // input and letterbox are checked.
        Wait(5);
        Touch(trigger, hero);
        Wait(60);
        Assert.True(hero.isSuperLonk);
        Assert.Equal(HeroSkinTypes.Super, Atto.Core.Get<IHeroSkinsService>().Current.HeroSkinTypesID);
        Assert.Equal("SUPER HERO!", TreasureTextManager.instance.text.text);
        // Input must be back to Enabled, and the manipulator must again read from the hero's
        // manual input, so the player has control after the sequence.
        Assert.Equal(HeroInputState.Enabled, hero.InputState);
        Assert.Same(hero.manualInput, hero.inputManipulator.Input);
        // A letterbox amount of exactly zero means the cinematic bars are fully closed again.
        Assert.Equal(0f, Camera.main.GetComponent<LetterboxController>().Amount);

        // A minion the super hero kills bursts away, also with no blood effect set.
        var minion = Inactive("Minion").AddComponent<CorpseSpawner>();
        minion.gameObject.SetActive(true);
        // A sword hit sourced from the super hero. After one step the minion is expected
        // destroyed. The check uses == null because Unity's overloaded equality reports a
        // destroyed object as null.
        minion.SendMessage("OnDamage", new Damage { item = ItemTypes.Sword, source = hero.transform, amount = 1 });
        Engine.Step();
        Assert.True(minion == null);

        // Loading the lava ending while in super form must leave that ending locked.
        GameplayDirector.LoadEnding(EndingTypes.FallIntoLava, 0);
        Wait(1);
        Assert.False(Unlocked(EndingTypes.FallIntoLava));
    }

    [Fact]
    public void TheAltarTakesTheItemsBurnsTheDarkstoneAndEndsWithThePrincess()
    {
        var hero = World();
        var narrations = new System.Collections.Generic.List<string>();
        // Every narration text is collected so the assertion below can prove that exactly one
        // narration was raised.
        Events.Suscribe<E_Narrate>(null, e => narrations.Add(e.text));
        var background = Inactive("Background").AddComponent<DarkBgController>();
        background.gameObject.SetActive(true);
        // The background is made dark first, so that clearing it after the darkstone burns can be
        // observed through IsDark.
        background.SetDarkBg();
        var altarObject = Inactive("Altar");
        // The emblem gets four marker children. After the altar takes the sword and the darkstone,
        // exactly two of them are expected active.
        var emblem = Child<Transform>(altarObject.transform, "Emblem");
        for (int i = 0; i < 4; i++)
            Child<Transform>(emblem, "Marker");
        var altar = Set(altarObject.AddComponent<SacrificeAltar>(), "sacrificeEmblem", emblem,
            "destroyedDarkstoneNarration", new LocalizeString { key = "narrations/darkstonedestroyed" });
        altarObject.SetActive(true);
        var resources = Atto.Core.Get<IResourceService>();
        hero.ActivateSkill(resources.GetItem(ItemTypes.Sword));
        hero.ActivateSkill(resources.GetItem(ItemTypes.DarkStone));
        Engine.Step();

        // The first offering gives up both carried items. The darkstone is destroyed, the sky
        // clears and one narration is raised.
        Touch(altar, hero);
        Wait(6);
        Assert.Empty(hero.currentItems);
        Assert.Equal(2, CountActive(emblem));
        Assert.True(GameplayDirector.instance.isDarkStoneDestroyed);
        Assert.False(background.IsDark);
        Assert.Equal(new[] { "The darkstone crumbles to dust. The sky clears up." }, narrations);

        // Offering the princess afterwards unlocks the SacrificePrincess ending and moves to the
        // 6.Ending scene within eight seconds.
        hero.ActivateSkill(resources.GetItem(ItemTypes.Princess));
        Engine.Step();
        Touch(altar, hero);
        Wait(8);
        Assert.True(Unlocked(EndingTypes.SacrificePrincess));
        Assert.Equal("6.Ending", Current);
    }

    [Fact]
    public void LeavingTheDarkstoneAreaDestroysTheDarkstone()
    {
        var hero = World();
        var narrations = new System.Collections.Generic.List<string>();
        Events.Suscribe<E_Narrate>(null, e => narrations.Add(e.text));
        hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.DarkStone));
        var areaObject = Inactive("DarkstoneArea");
        areaObject.AddComponent<BoxCollider2D>();
        // The area is activated only after its collider, message term and dust particle prefab are
        // in place.
        var area = Set(areaObject.AddComponent<DarkstoneArea>(), "messageKey", new I2.Loc.LocalizedString { mTerm = "narrations/darkstonedestroyed" },
            "destroyedDarkstoneParticlesPrefab", Prefab("DarkstoneDust"));
        areaObject.SetActive(true);
        Engine.Step();

        // Walking out of the area while carrying the darkstone removes it from the hero, marks it
        // destroyed and narrates once.
        Leave(area, hero);
        Engine.Step();
        Assert.False(hero.HasItem(ItemTypes.DarkStone));
        Assert.True(GameplayDirector.instance.isDarkStoneDestroyed);
        Assert.Equal(new[] { "The darkstone crumbles to dust. The sky clears up." }, narrations);
    }

    /// <summary>
    /// Enumerating a Transform yields only its direct children. activeSelf ignores the parent's
    /// state, so a child counts even under an inactive parent. Example: four markers with two
    /// switched on give 2.
    /// </summary>
    static int CountActive(Transform parent)
    {
        int n = 0;
        foreach (Transform child in parent)
            n += child.gameObject.activeSelf ? 1 : 0;
        return n;
    }

    static SuperLonkTransformationTrigger Transformation(MilestoneTypes[] gems)
    {
        var go = Inactive("SuperLonkAltar");
        // The altar sits two units to the left of the hero.
        go.transform.position = new Vector3(-2, 0, 0);
        var t = go.AddComponent<SuperLonkTransformationTrigger>();
        t.triggerRequirement = new MilestoneRequirement { milestones = gems };
        // All position slots share the altar's own transform, so the sequence has a valid target
        // for each without a full scene.
        t.groundAltar = t.leftTrapTransform = t.rightTrapTransform = t.transformationPosition = t.tetraForceWallEmblem = go.transform;
        t.tetraForceDummy = Child<Transform>(go.transform, "TetraForce").gameObject;
        t.swordSpriteRenderer = Child<SpriteRenderer>(go.transform, "Sword");
        t.haloSpriteRenderer = Child<SpriteRenderer>(go.transform, "Halo");
        // An empty tetragem array leaves that part of the sequence with nothing to animate.
        t.tetragemDummies = new TetraGemAnimation[0];
        t.ultimateGearParts = new[] { Child<SpriteRenderer>(go.transform, "Armor") };
        t.transformationParticles = go.AddComponent<ParticleSystem>();
        var sound = go.AddComponent<AudioSource>();
        // One source carrying a three-second clip serves every sound field assigned on the next
        // line.
        sound.clip = new AudioClip { length = 3 };
        t.earthquakeSound = t.miniearthquakeSound = t.upAltarSound = t.showPartsSound = t.fusionPartsSound = t.itemPickedSound = sound;
        go.SetActive(true);
        return t;
    }
}
