/*
 * Walks the cannon loop in one test: the hero equips the bag, and rupees spawned beside the hero
 * fill it. A CannonShop asking 5 rupees unlocks the default cannon in CannonsManager and empties
 * the bag. Touching the cannon then flies the hero along its DOTweenPath to the last waypoint. A
 * second shot, with the Nuke in itemsToLaunch, checks that the item lands shown. Rupees spawns
 * rupees and steps once so they are collected before the shop is touched.
 */
using DG.Tweening;
using UnityEngine;
using Xunit;
using static Scene;

public class CannonTests
{
    [Fact]
    public void RupeesInTheBagBuyTheCannonThatFiresTheHero()
    {
        var hero = World();
        // One step after activating the bag lets it be equipped before GetItem fetches it.
        hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Bag));
        Engine.Step();
        var bag = (CharacterItem_Bag)hero.GetItem(ItemTypes.Bag);

        var cannonObject = Inactive("Cannon");
        cannonObject.transform.position = new Vector3(4, 0, 0);
        var path = cannonObject.AddComponent<DOTweenPath>();
        // The path runs from the cannon at (4, 0) over (8, 6) to (12, 0), where the hero must
        // land.
        path.wps.AddRange(new[] { new Vector3(8, 6, 0), new Vector3(12, 0, 0) });
        var cannon = cannonObject.AddComponent<Cannon>();
        cannon.path = path;
        cannon.ps = cannonObject.AddComponent<ParticleSystem>();
        cannon.trail = Child<Transform>(cannonObject.transform, "Trail").gameObject;
        cannon.shootSoundSource = cannon.fiuuuSoundSource = cannonObject.AddComponent<AudioSource>();
        // With no items to launch, the first shot fires the hero himself.
        cannon.itemsToLaunch = new ItemTypes[0];
        var cannons = Inactive("Cannons");
        Set(cannons.AddComponent<CannonsManager>(), "cannons", new[] { cannonObject });
        cannons.SetActive(true);

        var shopObject = Inactive("Shop");
        var shop = Set(shopObject.AddComponent<CannonShop>(), "requiredRupees", 5, "cannonToUnlock", CannonType.Default);
        shopObject.SetActive(true);

        // Rupees lying where the bag passes are collected by it.
        Rupees(3);
        // Three rupees are below the 5 required, so the shop leaves the cannon locked and its
        // object inactive.
        Touch(shop, hero);
        Assert.False(CannonsManager.instance.IsCannonAvailable(CannonType.Default));
        Assert.False(cannonObject.activeSelf);

        // Two more make 5; the purchase activates the cannon and spends the bag down to 0.
        Rupees(2);
        Touch(shop, hero);
        Assert.True(CannonsManager.instance.IsCannonAvailable(CannonType.Default));
        Assert.True(cannonObject.activeSelf);
        Assert.Equal(0, bag.CurrentAmount);

        Engine.Step();
        hero.transform.position = cannonObject.transform.position;
        Touch(cannon, hero);
        // Five seconds cover the whole flight, after which the milestone is set and input is
        // enabled again.
        Wait(5);
        Assert.Equal(new Vector3(12, 0, 0), hero.transform.position);
        Assert.True(Progression.IsMilestoneUnlocked(MilestoneTypes.CannonUsed));
        Assert.Equal(HeroInputState.Enabled, hero.InputState);

        // An item with no dummy of its own is fired in the hero's stead and lands shown.
        var nuke = Prefab<CharacterItem>(ItemTypes.Nuke);
        nuke.gameObject.AddComponent<SpriteRenderer>();
        nuke.gameObject.AddComponent<CannonballLaunchable>();
        // The Nuke has a CannonballLaunchable and a SpriteRenderer added, and listing it here
        // makes it the thing the next shot fires.
        cannon.itemsToLaunch = new[] { ItemTypes.Nuke };
        hero.ActivateSkill(nuke);
        Engine.Step();
        Touch(cannon, hero);
        Wait(5);
        Assert.True(hero.GetItem(ItemTypes.Nuke).gameObject.activeSelf);
    }

    static void Rupees(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var rupee = Inactive("Rupee");
            // Each rupee gets a collider and is activated before the single step that lets the bag
            // collect it.
            rupee.transform.position = new Vector3(0.25f, 0, 0);
            rupee.AddComponent<BoxCollider2D>();
            rupee.AddComponent<Rupee>();
            rupee.SetActive(true);
        }
        Engine.Step();
    }
}
