/*
 * Announces the pickup on start, plays a recoil animation on use and damages whatever enters its
 * trigger. The shooting flag drops any use made while the recoil sequence is still running.
 */
using DG.Tweening;
using UnityEngine;

public class CharacterItem_Shotgun : CharacterItem
{
    /*--------------------------------------------------------------------------
     * custom item variables
     * --------------------------------------------------------------------------*/

    public ParticleSystem shootParticles;

    private bool shooting = false;
    

    /*--------------------------------------------------------------------------
     * lifecycle hooks
     * --------------------------------------------------------------------------*/

    protected override void Start()
    {
        base.Start();
        Atto.Core.Get<IEventService>().Trigger(new E_ShotgunPicked());
    }

    protected override void OnUse(object data)
    {
        if(!shooting)
        {
            shooting = true;
            // A callback after the tweens restores this position, undoing the relative kick.
            var startPos = activeGameObject.transform.localPosition;
            shootParticles.Play();

            Sequence anim = DOTween.Sequence();
            anim.Append(activeGameObject.transform.DOLocalMoveX(-0.25f, actionDuration)
                .SetLoops(1,LoopType.Restart)
                .SetRelative()
                .SetEase(Ease.OutQuad));
            // Joined to the kick: a 10 degree tilt for half of actionDuration, yoyoed twice, so it
            // returns level as the kick ends.
            anim.Join(activeGameObject.transform.DOLocalRotate(Vector3.forward*10, actionDuration*0.5f)
                .SetLoops(2, LoopType.Yoyo)
                .SetEase(Ease.OutQuad));
            anim.AppendCallback(() =>
            {
                activeGameObject.transform.localPosition = startPos;
            });
            anim.AppendCallback(() =>
            {
                shooting = false;
            });
        }
    }

    private void DigGround(object data)
    {
        // data must hold a boxed Vector3Int, or the unboxing cast throws.
        TilemapManager.instance.RemoveTile((Vector3Int)data);
    }

    /*--------------------------------------------------------------------------
     * collision callbacks
     * --------------------------------------------------------------------------*/
     
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Each hit gets amount 1 and a random ID between 0 and 100000; the source is the owning
        // character.
        Damage damage = new Damage()
        {
            ID = (int)(Random.value * 100000),
            amount = 1,
            position = transform.position,
            item = ItemTypes.Shotgun,
            source = owner.transform,
            itemObject = this
        };
        collision.SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
    }
}
