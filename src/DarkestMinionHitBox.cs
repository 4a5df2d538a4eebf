/*
 * Hurts the hero once when a collider with a CharacterHealth parent enters this trigger, then
 * ignores further hits for half a second through a delayed DOTween callback.
 */
using DG.Tweening;
using PlatformerPro;
using RSG;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class DarkestMinionHitBox : MonoBehaviour
{
    private Enemy enemy;
    private bool hit;
    private void Awake()
    {
        enemy = GetComponentInParent<Enemy>();
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponentInParent<CharacterHealth>() != null)
        {
            Attack();
        }
    }

    private void Attack()
    {
        if (!hit)
        {
            Hero.instance.OnHurt(this, new DamageInfoEventArgs(new DamageInfo() { DamageCauser = enemy }));
            hit = true;
            DOTween.Sequence().InsertCallback(0.5f, () =>
            {
                hit = false;
            });
        }
    }
    private void OnDisable()
    {
        // Clears the lockout on disable, so a re-enabled hazard can hit straight away.
        hit = false;
    }
}
