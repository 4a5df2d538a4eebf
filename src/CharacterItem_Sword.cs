/*
 * Builds a one-point damage at damagePoint on each use and sends that stored damage to every
 * collider entering its trigger.
 */
using UnityEngine;

public class CharacterItem_Sword : CharacterItem
{
    public Transform damagePoint;

    //Stored damage entity
    private Damage damage;

    protected override void OnUse(object data)
    {
        // The position is frozen at use time; before any use the field is null and null is what
        // gets sent.
        damage = new Damage()
        {
            ID = (int) (Random.value * 100000),
            amount = 1,
            position = damagePoint.transform.position,
            item = ItemTypes.Sword,
            source = owner.transform,
            itemObject = this
        };
    }


    /*--------------------------------------------------------------------------
	 * collision callbacks
	 * --------------------------------------------------------------------------*/

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision)
        {
            collision.SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
        }
    }
}
