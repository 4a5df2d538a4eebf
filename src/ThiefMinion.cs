/*
 * On Start, tries to steal the given item unless the hero holds it. An unopened chest is emptied
 * and any other active object is destroyed, and in both cases the listed minions are destroyed. In
 * every other case the thief destroys itself.
 */
using UnityEngine;

public class ThiefMinion : MonoBehaviour
{
	public GameObject itemToSteal;
	public GameObject[] minionsToReplace;
	// Use this for initialization
	void Start()
	{
		Steal(itemToSteal);
	}

	void Steal(GameObject itemToSteal)
	{
		// GetComponentInParent also checks the item itself, so an item on the hero or under it
		// counts as held.
		if (itemToSteal != null && itemToSteal.GetComponentInParent<Hero>() == null)
		{
			var chest = itemToSteal.GetComponent<TreasureChest>();
			if (chest != null)
			{
				if (!chest.isOpen)
				{
					chest.RemoveContent();
					foreach(var minion in minionsToReplace)
					{
						if (minion != null)
						{
							Destroy(minion);
						}
					}
				} else
				{
					Destroy(gameObject);
				}
			} else if (itemToSteal != null && itemToSteal.activeSelf)
			{
				Destroy(itemToSteal);
				foreach (var minion in minionsToReplace)
				{
					if (minion != null)
					{
						Destroy(minion);
					}
				}
			} else
			{
				Destroy(gameObject);
			}
		} else
		{
			Destroy(gameObject);
		}
	}
    
}
