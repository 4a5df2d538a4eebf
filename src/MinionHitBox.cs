/*
 * Contact handling for a ground minion. DoHit ignores targets that have no health or are
 * invulnerable. A hero carrying a shield blocks and knocks the minion away; anyone else takes the
 * base hit while the minion briefly shows its attack sprite and turns around. The knock-away hides
 * the real enemy and throws a physics copy, then a coroutine puts the enemy back where the copy
 * settles. alreadyTriedToHurtHero allows one block per contact and is cleared when the hero leaves
 * the trigger or the copy lands.
 */
using Atto;
using DG.Tweening;
using PlatformerPro;
using System.Collections;
using UnityEngine;


public class MinionHitBox : EnemyHitBox
{
    [SerializeField] Rigidbody2D bouncingPrefab;
    [SerializeField] float horizontalBounceForce = 10f;
    [SerializeField] float verticalBounceForce = 10f;
    [SerializeField] float maxBounceTime = 1.5f;

    CorpseSpawner corpseSpawner;
    public SpriteRenderer attackRenderer;
    SpriteRenderer minionRenderer;
    bool alreadyTriedToHurtHero;

    void Start()
    {
        corpseSpawner = GetComponentInParent<CorpseSpawner>();
    }

    protected override void Init()
    {
        base.Init();
        minionRenderer = GetComponentInParent<SpriteRenderer>();
        alreadyTriedToHurtHero = false;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.GetComponentInParent<Hero>() != null)
        {
            alreadyTriedToHurtHero = false;
        }
    }

    protected override void DoHit(Collider2D other)
    {
        CharacterHealth otherHealth = other.gameObject.GetComponentInParent<CharacterHealth>();

        if (otherHealth != null && !otherHealth.IsInvulnerable)
        {
            Hero hero = other.GetComponentInParent<Hero>();

            if (hero != null && hero.HasItem(ItemTypes.Shield))
            {
                if(!alreadyTriedToHurtHero)
                {
                    // Set before blocking so later hits during the same contact do not spawn more
                    // bouncers.
                    alreadyTriedToHurtHero = true;

                    hero.Block();
                    BounceOff(other);
                }
            }
            else
            {
                Attack(other);
            }
        }
    }

    private void Attack(Collider2D target)
    {
        if(minionRenderer != null)
        {
            minionRenderer.enabled = false;
        }

        if(attackRenderer != null)
        {
            attackRenderer.enabled = true;
        }

        // After 0.3 s the sprites swap back, the base hasFired flag is cleared and the minion
        // reverses direction.
        DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() => 
        {
            hasFired = false;

            if (minionRenderer != null)
            {
                minionRenderer.enabled = true;
            }

            if (attackRenderer != null)
            {
                attackRenderer.enabled = false;
            }

            enemy.CurrentMovement.SwitchDirection();
        });
      
        base.DoHit(target);
    }

    private void BounceOff(Collider2D attacker)
    {
        corpseSpawner.enabled = false;
        var bouncer = Instantiate(bouncingPrefab, transform.position, transform.rotation);
        bouncer.transform.localScale = enemy.transform.localScale;

        // Points from the attacker to the hitbox; e.g. a minion at (2, 0) and a hero at (0, 0),
        // with both forces 10, give a force of (10, 10).
        Vector2 bounceDir = transform.position - attacker.transform.position;
        bouncer.AddForce(bounceDir.normalized * horizontalBounceForce + Vector2.up * verticalBounceForce);

        enemy.gameObject.SetActive(false);

        // The coroutine is hosted on a component added to the attacker once and reused, because
        // this hitbox's enemy object is inactive and could not run it.
        var host = attacker.GetComponent<DummyMonoBehaviour>();
        if (host == null)
            host = attacker.gameObject.AddComponent<DummyMonoBehaviour>();
        host.StartCoroutine(WaitForLanding(bouncer));
    }

    IEnumerator WaitForLanding(Rigidbody2D bouncer)
    {
        // The deadline is set before the 0.3 s wait, so maxBounceTime caps the whole wait: 1.5
        // leaves at most 1.2 s of polling.
        var restoreTime = Time.time + maxBounceTime;

        yield return new WaitForSeconds(0.3f);
        // bouncer == null uses Unity's destroyed-object check.
        yield return new WaitUntil(() => bouncer == null || (bouncer.IsSleeping()) || Time.time >= restoreTime);

        alreadyTriedToHurtHero = false;
        // If the bouncer was destroyed, only the flag is cleared and the enemy stays inactive.
        if (bouncer != null)
        {
            if (enemy != null)
            {
                enemy.transform.position = bouncer.position;
                enemy.gameObject.SetActive(true);
                corpseSpawner.enabled = true;

                var enemyAnimationBridge = enemy.GetComponent<IAnimationBridge>();

                if (enemyAnimationBridge != null)
                {
                    enemyAnimationBridge.Reset();
                    enemy.OnChangeAnimationState();
                }
            }

            Destroy(bouncer.gameObject);
        }
    }
}
