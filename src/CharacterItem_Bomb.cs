/*
 * Places a bomb at the hero's position when the item is used, then blows up the boulder the hero
 * is next to after the fuse runs out. Two separate DOTween timers run from the moment of
 * placement: one destroys the bomb and explodes the boulder, the other clears the placed flag so
 * another bomb can be used.
 */
using UnityEngine;
using DG.Tweening;

public class CharacterItem_Bomb : CharacterItem
{
    public GameObject bombPrefab;
    /// <summary>
    /// Seconds from placing the bomb to the boulder it was placed by exploding.
    /// </summary>
    public float fuseTime = 2f;
    /// <summary>
    /// Stops further bombs until the 5-second reset timer fires, whatever fuseTime is.
    /// </summary>
    bool bombPlaced;

    #region CharacterItem

    protected override void OnUse(object data)
    {
        PlaceBomb();
    }

    #endregion

    #region Bomb Actions

    public void PlaceBomb()
    {
        if (bombPlaced == false && Hero.instance.currentBomb != null)
        {
            bombPlaced = true;
            // The boulder is stored when the bomb is placed, so the explosion still hits it even
            // if the hero's current bomb target changes during the fuse.
            var boulder = Hero.instance.currentBomb;
            var bomb = Instantiate(bombPrefab, Hero.instance.transform.position, Quaternion.identity);

            DOTween.Sequence()
            .AppendInterval(fuseTime)
            .AppendCallback(() =>
            {
                Destroy(bomb);
                boulder.Explode();
            });

            DOTween.Sequence()
            .AppendInterval(5)
            .AppendCallback(() => 
            {
                bombPlaced = false;
            });
        }
    }

    #endregion
}
