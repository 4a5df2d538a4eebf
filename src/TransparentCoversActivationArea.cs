/*
 * Turns tilemap covers on when any collider enters, once requirements pass, and off only when the
 * hero leaves.
 */
using UnityEngine;
using static GameplayDirector;

public class TransparentCoversActivationArea : TriggerArea
{
	protected override void OnTriggerEnterAction(Collider2D collider)
	{
		TilemapManager.EnableCovers(true, false);
	}

	protected override void OnTriggerExitAction(Collider2D collider)
	{
		var hero = collider.GetComponent<Hero>();
		if(hero)
			TilemapManager.EnableCovers(false, true);
	}
}
