/*
 * Item tests: opening a chest, the name popup of a picked item, and the main action of each
 * carried item (shovel, sword, hook, boomerang, pizza, map and compass). A last test checks that
 * every item prefab loads as its own class. Each test builds only the scene objects it needs,
 * inactive and then activated. It drives the hero with Touch, Action, Press and Wait, then asserts
 * on inventory, tiles, transforms, events and narrations. Narrations collects narration texts
 * through an event subscription. Parts uses reflection to check that a prefab's fields point at
 * the expected children.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Scene;

public class ItemsTests
{
    [Fact]
    public void ChestOpensAndTheItemIsPickedWithItsName()
    {
        var hero = World();
        var content = Prefab("MapTreasure");
        content.AddComponent<SpriteRenderer>();
        content.AddComponent<BoxCollider2D>();
        // Picking this treasure grants the map item prefab.
        Set(content.AddComponent<TreasureItem>(), "skill", ItemTypes.Map, "itemGrantedPrefab", Prefab<CharacterItem_Map>(ItemTypes.Map));
        var chestObject = Inactive("Chest");
        chestObject.transform.position = new Vector3(3, 0, 0);
        chestObject.AddComponent<SpriteRenderer>();
        chestObject.AddComponent<BoxCollider2D>();
        // The chest is placed three units to the right of the hero and holds the map treasure as
        // its content.
        var chest = chestObject.AddComponent<TreasureChest>();
        chest.item = ItemTypes.Map;
        chest.content = content;
        chest.pickingChestPosition = -1;
        chest.forceSound = chest.openSound = chestObject.AddComponent<AudioSource>();
        chest.onChestOpen = new UnityEvent();
        chestObject.SetActive(true);
        Engine.Step();

        // A walk that times out gives the pause back and offers the chest again.
        chest.heroWalkingTimeout = 0.05f;
        Touch(chest, hero);
        // With a 0.05-second timeout the walk to the chest gives up before reaching it. Pause must
        // be usable again, and the chest must still be offered as the hero's interactable.
        Action();
        Wait(0.5f);
        Assert.False(GameplayDirector.instance.PauseDisabled);
        Assert.Same(chest, hero.Interactable);
        // A three-second timeout lets the walk finish, so this second action opens the chest.
        chest.heroWalkingTimeout = 3;
        Action();
        Wait(2);
        Assert.True(chest.isOpen);
        Assert.False(GameplayDirector.instance.PauseDisabled);
        // The treasure released by the chest is found by type and touched. Its name pops up after
        // 1.5 seconds, and the item is held a second later.
        var treasure = Object.FindObjectOfType<TreasureItem>();
        Touch(treasure, hero);
        Wait(1.5f);
        Assert.Equal("Map", TreasureTextManager.instance.text.text);
        Wait(1);
        Assert.True(hero.HasItem(ItemTypes.Map));
    }

    /// <summary>The picked item's name pops up and away on real time, also while the game's time is stopped.</summary>
    [Fact]
    public void ItemNamePopsUpWhileTimeIsStopped()
    {
        var hero = World();
        var treasure = Inactive("MapTreasure");
        treasure.AddComponent<SpriteRenderer>();
        treasure.AddComponent<BoxCollider2D>();
        Set(treasure.AddComponent<TreasureItem>(), "skill", ItemTypes.Map, "itemGrantedPrefab", Prefab<CharacterItem_Map>(ItemTypes.Map));
        treasure.SetActive(true);
        Engine.Step();

        Touch(treasure.transform, hero);
        // 1.05 seconds after the pickup the popup is under way. Stopping time then must not freeze
        // it: after one more second it shows the name at full scale.
        Wait(1.05f);
        Time.timeScale = 0; // a hit stop, as the boss's damage state makes
        Wait(1f);
        Assert.Equal("Map", TreasureTextManager.instance.text.text);
        Assert.Equal(Vector3.one, TreasureTextManager.instance.transform.localScale);
        // 3.5 further seconds, still with timeScale at 0, must shrink the popup's x scale to 0,
        // compared to two decimal places.
        Wait(3.5f);
        Assert.Equal(0f, TreasureTextManager.instance.transform.localScale.x, 2);
    }

    [Fact]
    public void MainActionDigsWithTheShovelOverDirtAndSlashesWithTheSwordElsewhere()
    {
        var hero = World();
        var resources = Atto.Core.Get<IResourceService>();
        hero.ActivateSkill(resources.GetItem(ItemTypes.Sword));
        hero.ActivateSkill(resources.GetItem(ItemTypes.Shovel));
        var ground = TilemapManager.instance.solidGroundTilemap;
        // A tile named Dirt is placed in the cell one unit below the hero. Digging must clear that
        // cell and record it among the removed tiles.
        var dirt = ScriptableObject.CreateInstance<UnityEngine.Tilemaps.Tile>();
        dirt.name = "Dirt";
        var below = ground.WorldToCell(hero.transform.position + Vector3.down);
        ground.SetTile(below, dirt);
        var pots = new[] { Pot(), Pot() };

        Action();
        Wait(0.5f);
        Assert.Null(ground.GetTile(below));
        Assert.Contains(below, TilemapManager.GetCurrentRemovedTiles());

        // With no dirt left below, the main action uses the sword. Touching the sword to the first
        // pot breaks it: its sprite is hidden and its PotBraker removed.
        Action();
        Touch(hero.GetItem(ItemTypes.Sword), pots[0].transform);
        Engine.Step();
        Assert.False(pots[0].GetComponent<SpriteRenderer>().enabled);
        Assert.Null(pots[0].GetComponent<PotBraker>());
        // Breaking one of the two pots must not unlock the all-pots ending.
        Assert.False(Unlocked(EndingTypes.DestroyAllPots));
    }

    [Fact]
    public void MainActionHooksTheHeroUpToTheSurfaceAbove()
    {
        var hero = World();
        hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Hook));
        var ledge = Inactive("Ledge");
        ledge.transform.position = new Vector3(0, 3, 0);
        ledge.AddComponent<BoxCollider2D>();
        var platform = ledge.AddComponent<Platform>();
        // The platform's target is its own position and unit scale, so activating it starts a move
        // without displacing the ledge.
        platform.targetPosition = ledge.transform.position;
        platform.targetScale = Vector3.one;
        ledge.AddComponent<HookSurface>().disableWhileMoving = true;
        ledge.SetActive(true);

        // While its platform moves, the ledge takes no hook.
        platform.Activate();
        Action();
        Wait(0.5f);
        // Because the ledge refuses the hook while moving, the hero stays at the origin.
        Assert.Equal(Vector3.zero, hero.transform.position);

        // After three seconds the platform is expected to be still. The hook then lifts the hero
        // to y = 2.5, half a unit below the ledge's y of 3, and input is handed back.
        Wait(3);
        Action();
        Wait(0.5f);
        Assert.Equal(new Vector3(0, 2.5f, 0), hero.transform.position);
        Assert.Equal(HeroInputState.Enabled, hero.InputState);
    }

    [Fact]
    public void BoomerangThrownInTheAirHitsWhatItTouchesAndComesBack()
    {
        var hero = World();
        hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Boomerang));
        var boomerang = hero.GetItem(ItemTypes.Boomerang);
        var pot = Pot();
        pot.transform.position = new Vector3(4, 1, 0);

        // Space is pressed before the action so the throw is made with the hero in the air, as the
        // test name requires.
        Press(KeyCode.Space);
        Action();
        Wait(0.2f);
        // After 0.2 seconds the boomerang must already be past x = 3, on its way toward the pot at
        // x = 4.
        Assert.True(boomerang.transform.position.x > 3);
        Touch(boomerang, pot.transform);
        Engine.Step();
        Assert.False(pot.GetComponent<SpriteRenderer>().enabled);
        Wait(0.5f);
        // Half a second after the hit the boomerang is back at local zero under the hero.
        Assert.Equal(Vector3.zero, boomerang.transform.localPosition);
    }

    [Fact]
    public void PizzaDeliveredInTimeOrSpoiledWithANarration()
    {
        var hero = World();
        var narrations = Narrations();
        hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Pizza));
        Engine.Step();
        var pizza = (CharacterItem_Pizza)hero.GetItem(ItemTypes.Pizza);
        var customer = Inactive("Customer").transform;
        bool delivered = false;
        // Give returns a promise whose Then callback marks the delivery. It must complete within
        // 2.5 seconds and take the pizza from the hero.
        pizza.Give(customer).Then(() => delivered = true);
        Wait(2.5f);
        Assert.True(delivered);
        Assert.False(hero.HasItem(ItemTypes.Pizza));
        // Thirty more seconds with no narration shows that delivery stops the spoiling timer.
        Wait(30);
        Assert.Empty(narrations);

        // A fresh world starts the undelivered case, with a new narration list.
        hero = World();
        narrations = Narrations();
        hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Pizza));
        Engine.Step();
        // The pizza's timer UI must be parented two levels below the object named UICanvas.
        Assert.Equal("UICanvas", Object.FindObjectOfType<UITimer>().transform.parent.parent.name);
        // Left undelivered for 30 seconds, the pizza is removed and the spoiled narration is
        // raised once.
        Wait(30);
        Assert.False(hero.HasItem(ItemTypes.Pizza));
        Assert.Equal(new[] { "The pizza went bad. Nobody will eat that now." }, narrations);
    }

    [Fact]
    public void MapMarksTheFirstHintedEndingAndTheCompassPointsAtIt()
    {
        var hero = World();
        var progression = Progression;
        // Collecting hint 0 makes the first ending the hinted one. The marker for it is placed 11
        // units straight above the origin.
        progression.CollectHint(0);
        var markerObject = Inactive("Marker");
        markerObject.transform.position = new Vector3(0, 11, 0);
        var marker = markerObject.AddComponent<EndingPositionMarker>();
        marker.endingType = progression.GetAllEndings()[0].endingType;
        markerObject.SetActive(true);
        var marks = new System.Collections.Generic.List<EndingPositionMarker>();
        Events.Suscribe<E_NewEndingMark>(null, e => marks.Add(e.marker));

        // Activating the map raises one E_NewEndingMark, and it carries exactly that marker.
        hero.ActivateSkill(Prefab<CharacterItem_Map>(ItemTypes.Map));
        Engine.Step();
        Assert.Equal(new[] { marker }, marks);

        // After three seconds the compass must target the same marker, show its background at full
        // scale and turn its arrow to 90 degrees on z, compared to one decimal place.
        hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Compass));
        Wait(3);
        var compass = (CharacterItem_Compass)hero.GetItem(ItemTypes.Compass);
        Assert.Same(marker, compass.currentTarget);
        Assert.Equal(Vector3.one, compass.transform.Find("Background").localScale);
        Assert.Equal(90f, compass.transform.Find("Background/Arrow").eulerAngles.z, 1);
    }

    static System.Collections.Generic.List<string> Narrations()
    {
        var texts = new System.Collections.Generic.List<string>();
        Events.Suscribe<E_Narrate>(null, e => texts.Add(e.text));
        return texts;
    }

    /// <summary>Every item as the game loads it: its own class where it has one, named like its type, its parts set.</summary>
    [Fact]
    public void EveryItemPrefabLoadsAsItsClassWithItsParts()
    {
        // Every ItemTypes value except None is loaded through the resource service.
        TestGame.Boot();
        var resources = Atto.Core.Get<IResourceService>();
        foreach (ItemTypes type in System.Enum.GetValues(typeof(ItemTypes)))
        {
            if (type == ItemTypes.None)
                continue;
            var item = resources.GetItem(type);
            // The expected type is the class named CharacterItem_ plus the enum name in the
            // CharacterItem assembly if one exists, else CharacterItem itself. For example, Map
            // resolves to CharacterItem_Map.
            Assert.Equal(typeof(CharacterItem).Assembly.GetType("CharacterItem_" + type) ?? typeof(CharacterItem), item.GetType());
            Assert.Equal(type.ToString(), item.name);
            Assert.Equal(type, item.ItemType);
        }
        // Field and path arguments come in pairs. A null path only requires the field to hold a
        // live asset. Otherwise the field must point at the child at that path.
        Parts(resources.GetItem(ItemTypes.Sword), "damagePoint", "DamagePoint");
        Parts(resources.GetItem(ItemTypes.Compass), "compassBg", "Background", "arrow", "Background/Arrow");
        Parts(resources.GetItem(ItemTypes.Pizza), "timerContainer", "TimerContainer", "pizzaTimer", "TimerContainer/Timer", "rottenPizzaPrefab", null);
        Parts(resources.GetItem(ItemTypes.Shotgun), "activeGameObject", "Gun", "shootParticles", "Gun/ShootParticles");
        Parts(resources.GetItem(ItemTypes.MrHugs), "failedHugSound", "FailedHugSound", "validHugSound", "ValidHugSound", "hearthParticle", null);
        Parts(resources.GetItem(ItemTypes.Bomb), "bombPrefab", null);
        // Both the sword and the super sword need a BoxCollider2D to register their hits.
        Assert.NotNull(resources.GetItem(ItemTypes.Sword).GetComponent<BoxCollider2D>());
        Assert.NotNull(resources.GetItem(ItemTypes.SuperSword).GetComponent<BoxCollider2D>());
    }

    /// <summary>Each named field is set: to the item's child at the path, or (null path) to an asset.</summary>
    static void Parts(CharacterItem item, params string[] fieldsAndPaths)
    {
        // The index steps by two, so fieldsAndPaths[i] is a field name and fieldsAndPaths[i + 1]
        // is its path. An odd-length array ends with an index error.
        for (int i = 0; i < fieldsAndPaths.Length; i += 2)
        {
            System.Reflection.FieldInfo field = null;
            // The loop climbs base types because GetField with NonPublic does not return private
            // fields declared on a base class. A name found on no type ends with t becoming null
            // and a NullReferenceException.
            for (var t = item.GetType(); field == null; t = t.BaseType)
                field = t.GetField(fieldsAndPaths[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            var value = field.GetValue(item);
            // The o != null check uses Unity's equality, so an unset field and a destroyed object
            // both fail. The message names the item and the field.
            Assert.True(value is Object o && o != null, item.name + "." + fieldsAndPaths[i]);
            if (fieldsAndPaths[i + 1] != null)
                Assert.Same(item.transform.Find(fieldsAndPaths[i + 1]).gameObject, value as GameObject ?? ((Component)value).gameObject);
        }
    }
}
