using UnityEngine;
using Xunit;
using static MenuScene;
using static WorldScene;

public class HeroFormsTests
{
    [Fact]
    public void TheFourGemsLetTheAltarTurnTheHeroIntoSuperLonk()
    {
        var hero = Build();
        var gems = new[] { MilestoneTypes.GotEarthGem, MilestoneTypes.GotWindGem, MilestoneTypes.GotWaterGem, MilestoneTypes.GotFireGem };
        var trigger = Transformation(gems);
        Enter(trigger, hero);
        Wait(1);
        Assert.False(hero.isSuperLonk);

        foreach (var milestone in gems)
        {
            var gem = Inactive("Gem");
            gem.AddComponent<SpriteRenderer>();
            gem.AddComponent<TetraGemPart>().milestoneToUnlock = milestone;
            gem.SetActive(true);
            Enter(gem.transform, hero);
        }
        Wait(5);
        Enter(trigger, hero);
        Wait(60);
        Assert.True(hero.isSuperLonk);
        Assert.Equal(HeroSkinTypes.Super, Atto.Core.Get<IHeroSkinsService>().Current.HeroSkinTypesID);
        Assert.Equal("SUPER HERO!", TreasureTextManager.instance.text.text);
        Assert.Equal(HeroInputState.Enabled, hero.InputState);
        Assert.Same(hero.manualInput, hero.inputManipulator.Input);

        GameplayDirector.LoadEnding(EndingTypes.FallIntoLava, 0);
        Wait(1);
        Assert.False(Unlocked(EndingTypes.FallIntoLava));
    }

    static SuperLonkTransformationTrigger Transformation(MilestoneTypes[] gems)
    {
        var go = Inactive("SuperLonkAltar");
        go.transform.position = new Vector3(-2, 0, 0);
        var t = go.AddComponent<SuperLonkTransformationTrigger>();
        t.triggerRequirement = new MilestoneRequirement { milestones = gems };
        t.groundAltar = t.leftTrapTransform = t.rightTrapTransform = t.transformationPosition = t.tetraForceWallEmblem = go.transform;
        t.tetraForceDummy = Child<Transform>(go.transform, "TetraForce").gameObject;
        t.swordSpriteRenderer = Child<SpriteRenderer>(go.transform, "Sword");
        t.haloSpriteRenderer = Child<SpriteRenderer>(go.transform, "Halo");
        t.tetragemDummies = new TetraGemAnimation[0];
        t.ultimateGearParts = new[] { Child<SpriteRenderer>(go.transform, "Armor") };
        t.transformationParticles = go.AddComponent<ParticleSystem>();
        var sound = go.AddComponent<AudioSource>();
        sound.clip = new AudioClip { length = 3 };
        t.earthquakeSound = t.miniearthquakeSound = t.upAltarSound = t.showPartsSound = t.fusionPartsSound = t.itemPickedSound = sound;
        go.SetActive(true);
        return t;
    }
}
