using DG.Tweening;
using UnityEngine;

/// <summary>
/// Boomerang: thrown ahead of the hero, flies throwDistance out and back to the hero in twice
/// actionDuration; while it is away its trigger sends 1 damage to whatever it touches.
/// </summary>
public class CharacterItem_Boomerang : CharacterItem
{
    public float throwDistance = 4f;

    private bool thrown;

    protected override void OnUse(object data)
    {
        // Uses are ignored until the boomerang is back.
        if (!thrown)
        {
            thrown = true;
            var startPos = activeGameObject.transform.localPosition;

            // Local to the hero, so it flies the way the hero faces and comes back to where the
            // hero is by then.
            Sequence flight = DOTween.Sequence();
            flight.Append(activeGameObject.transform.DOLocalMoveX(startPos.x + throwDistance, actionDuration).SetEase(Ease.OutQuad));
            flight.Append(activeGameObject.transform.DOLocalMoveX(startPos.x, actionDuration).SetEase(Ease.InQuad));
            flight.AppendCallback(() =>
            {
                thrown = false;
            });
        }
    }

    /*--------------------------------------------------------------------------
     * collision callbacks
     * --------------------------------------------------------------------------*/

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (thrown && collision)
        {
            Damage damage = new Damage()
            {
                ID = (int)(Random.value * 100000),
                amount = 1,
                position = transform.position,
                item = ItemTypes.Boomerang,
                source = owner.transform,
                itemObject = this
            };
            collision.SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
        }
    }
}
