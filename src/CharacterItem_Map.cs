/*
 * Announces the map pickup through the event service on start, and resets local scale to one after
 * the base sacrifice preparation.
 */
using PlatformerPro;
using UnityEngine;

public class CharacterItem_Map : CharacterItem
{
    protected override void Start()
    {
    	base.Start();
    	Atto.Core.Get<IEventService>().Trigger(new E_MapPicked());
    }

    private void RemoveItem()
    {
        Hero.instance.RemoveTreasure(ItemType);
    }

    public override void PrepareToSacrifice()
    {
        base.PrepareToSacrifice();
        transform.localScale = Vector3.one;
    }

}
