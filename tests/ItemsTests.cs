using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static MenuScene;
using static WorldScene;

public class ItemsTests
{
    [Fact]
    public void ChestOpensAndTheItemIsPickedWithItsName()
    {
        var hero = Build();
        var content = Prefab("MapTreasure");
        content.AddComponent<SpriteRenderer>();
        content.AddComponent<BoxCollider2D>();
        Set(content.AddComponent<TreasureItem>(), "skill", ItemTypes.Map, "itemGrantedPrefab", Prefab<CharacterItem_Map>(ItemTypes.Map));
        var chestObject = Inactive("Chest");
        chestObject.transform.position = new Vector3(3, 0, 0);
        chestObject.AddComponent<SpriteRenderer>();
        chestObject.AddComponent<BoxCollider2D>();
        var chest = chestObject.AddComponent<TreasureChest>();
        chest.item = ItemTypes.Map;
        chest.content = content;
        chest.pickingChestPosition = -1;
        chest.forceSound = chest.openSound = chestObject.AddComponent<AudioSource>();
        chest.onChestOpen = new UnityEvent();
        chestObject.SetActive(true);
        Engine.Step();

        Enter(chest, hero);
        Action();
        Wait(2);
        Assert.True(chest.isOpen);
        var treasure = Object.FindObjectOfType<TreasureItem>();
        Enter(treasure, hero);
        Wait(1.5f);
        Assert.Equal("Map", TreasureTextManager.instance.text.text);
        Wait(1);
        Assert.True(hero.HasItem(ItemTypes.Map));
    }
}
