/*
 * Turns its box collider on for slashDuration each time Slash is called, and damages anything that
 * enters it. Hitting a tilemap sends six damage messages covering a 2 by 3 block of cells ahead of
 * the sword; any other collider gets one message at the sword's position. Every message goes
 * upwards through the hit object's parents, so a handler on a parent also receives it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Tilemaps;

public class CharacterItem_SuperSword : CharacterItem
{
    public int damageAmount = 10;
    public float slashDuration = 0.1f;

    /// <summary>
    /// Fetched from this same object in Start.
    /// </summary>
    private BoxCollider2D swordCollider;
    /// <summary>
    /// Holds only the most recent damage built; each send overwrites it.
    /// </summary>
    private Damage damage;

    protected override void Start () {
        base.Start();
        swordCollider = GetComponent<BoxCollider2D>();
	}

    public void Slash()
    {
        StartCoroutine(Slashing());
    }

    IEnumerator Slashing()
    {
        // The collider is on only during the wait, so triggers fire only within that window.
        swordCollider.enabled = true;
        yield return new WaitForSeconds(slashDuration);
        swordCollider.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Damage a 2x3 area of tiles if a tilemap is hit
        if (collision.GetComponent<Tilemap>() != null)
        {
            // Cells are taken from a point a quarter unit along transform.right; columns step by
            // right times lossyScale.x and rows by one and two units of up. With scale x -1 and
            // right (1,0), the second column lies one unit left of the first.
            Vector3 swordPos = transform.position + transform.right * (0.25f);
            // Each message gets its own random ID and the full damageAmount.
            damage = new Damage()
            {
                ID = (int)(Random.value * 100000),
                amount = damageAmount,
                position = swordPos,
                item = ItemTypes.SuperSword,
                source = Hero.instance.transform,
                itemObject = this
            };
            collision.SendMessageUpwards("OnDamage", damage,
                SendMessageOptions.DontRequireReceiver);
            damage = new Damage()
            {
                ID = (int)(Random.value * 100000),
                amount = damageAmount,
                position = swordPos + transform.right * transform.lossyScale.x,
                item = ItemTypes.SuperSword,
                source = Hero.instance.transform,
                itemObject = this
            };
            collision.SendMessageUpwards("OnDamage", damage,
                SendMessageOptions.DontRequireReceiver);
            damage = new Damage()
            {
                ID = (int)(Random.value * 100000),
                amount = damageAmount,
                position = swordPos + transform.up,
                item = ItemTypes.SuperSword,
                source = Hero.instance.transform,
                itemObject = this
            };
            collision.SendMessageUpwards("OnDamage", damage,
                SendMessageOptions.DontRequireReceiver);
            damage = new Damage()
            {
                ID = (int)(Random.value * 100000),
                amount = damageAmount,
                position = swordPos + transform.right * transform.lossyScale.x + transform.up,
                item = ItemTypes.SuperSword,
                source = Hero.instance.transform,
                itemObject = this
            };
            collision.SendMessageUpwards("OnDamage", damage,
                SendMessageOptions.DontRequireReceiver);
            damage = new Damage()
            {
                ID = (int)(Random.value * 100000),
                amount = damageAmount,
                position = swordPos + transform.up * 2,
                item = ItemTypes.SuperSword,
                source = Hero.instance.transform,
                itemObject = this
            };
            collision.SendMessageUpwards("OnDamage", damage,
                SendMessageOptions.DontRequireReceiver);
            damage = new Damage()
            {
                ID = (int)(Random.value * 100000),
                amount = damageAmount,
                position = swordPos + transform.right * transform.lossyScale.x + transform.up * 2,
                item = ItemTypes.SuperSword,
                source = Hero.instance.transform,
                itemObject = this
            };
            collision.SendMessageUpwards("OnDamage", damage,
                SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // Non-tile hits use the sword's own position.
            damage = new Damage()
            {
                ID = (int)(Random.value * 100000),
                amount = damageAmount,
                position = transform.position,
                item = ItemTypes.SuperSword,
                source = Hero.instance.transform,
                itemObject = this
            };
            collision.SendMessageUpwards("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
        }
    }
}
