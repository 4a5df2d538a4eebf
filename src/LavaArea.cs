/*
 * Handles the hero entering lava. With a LavaTrinket or the Princess, the hero uses the fire
 * trinket to reach a respawn point. Otherwise input is blocked and the FallIntoLava ending is
 * loaded.
 */
using UnityEngine;

public class LavaArea : TriggerArea
{
    [SerializeField]
    private Transform trinketRespawn;

    protected override void OnTriggerEnterAction(Collider2D collision)
    {
        var player = collision.gameObject.GetComponent<Hero>();
        if (player != null)
        {
            if (player.HasItem(ItemTypes.LavaTrinket) || player.HasItem(ItemTypes.Princess))
            {
                player.UseFireTrinket(trinketRespawn.position);
            }
            else
            {
                // Blocked rather than disabled, so pending timed disables cannot re-enable input
                // during the ending.
                Hero.instance.InputState = HeroInputState.Blocked;
                GameplayDirector.LoadEnding(EndingTypes.FallIntoLava, 0.5f);
            }
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        if (trinketRespawn != null)
        {
            // Draws a red line to the respawn point only when one is assigned.
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, trinketRespawn.position);
        }
    }
}
