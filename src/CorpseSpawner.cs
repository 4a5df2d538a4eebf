/*
 * Reacts to damage either by passing it to an Enemy on the same object or by replacing the object
 * with a flung corpse and an optional weapon. OnDamage records the hit and its direction, and
 * SpawnCorpse uses them for the launch forces. Break feeds OnDamage a one-point hit from the hero.
 * A hasSpawned flag makes the corpse spawn once, and the massacre counters on GameplayDirector
 * rise with the spawn.
 */
using UnityEngine;
using PlatformerPro;

public class CorpseSpawner : MonoBehaviour
{
    public float horizontalLaunchPower = 1000;
    public float verticalLaunchPower = 1000;
    public float rotationPower = 100;
    public GameObject corpsePrefab;
    public GameObject weaponPrefab;
    public GameObject bloodParticles;
    public bool canTriggerMassacreEnding;

    // Private
    private Vector2 direction;
    private float lastParticlesTime;
    private bool hasSpawned;
    private Damage lastDamage;

    // Start is called before the first frame update
    void Start()
    {
        // Because the clock starts here, a corpse spawned within 0.1 seconds of Start gets no
        // blood burst.
        lastParticlesTime = Time.time;
    }

    void Break()
    {
        Damage damage = new Damage();
        damage.source = Hero.instance.transform;
        damage.amount = 1;
        OnDamage(damage);
    }

    // Called when receiving some damage
    void OnDamage(Damage damage)
    {
        // A disabled component ignores damage entirely, including the minion-killed event.
        if (enabled)
        {
            lastDamage = damage;
            // Points from the damage source to this object, and the corpse is pushed along it.
            direction = transform.position - damage.source.position;
            Enemy enemy = GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.Damage(new DamageInfo(damage.amount, DamageType.Normal, Vector2.zero));
            }
            else
            {
                SpawnCorpse();
            }
            // Raised on every hit while the component is enabled, whether or not a corpse spawned.
            Atto.Core.Get<IEventService>().Trigger(default(E_MinionKilled));
        }
    }

    // When the corpse needs to be spawned
    void SpawnCorpse()
    {
        if (!hasSpawned)
        {
            hasSpawned = true;
            // A super hero bursts five blood effects, when one is set, and removes the object, with
            // no corpse or massacre count.
            if (Hero.instance.isSuperLonk)
            {
                if (bloodParticles != null)
                {
                    Instantiate(bloodParticles, transform.position, transform.rotation);
                    Instantiate(bloodParticles, transform.position, transform.rotation);
                    Instantiate(bloodParticles, transform.position, transform.rotation);
                    Instantiate(bloodParticles, transform.position, transform.rotation);
                    Instantiate(bloodParticles, transform.position, transform.rotation);
                }
                Destroy(gameObject);
                return;
            }
            // Blood particles
            if (bloodParticles != null && Time.time - lastParticlesTime > 0.1f)
            {
                lastParticlesTime = Time.time;
                Instantiate(bloodParticles, transform.position, transform.rotation);
            }

            // Cardiac arrest
            GameObject corpse = Instantiate(corpsePrefab, transform.position, transform.rotation, transform.parent);
            Rigidbody2D rb = corpse.GetComponent<Rigidbody2D>();
            // The force is horizontal along the hit direction plus a fixed upward push. For a hit
            // from the left with default powers, direction (1, 0) gives (1000, 1000).
            rb.AddForce(direction.normalized * horizontalLaunchPower + Vector2.up * verticalLaunchPower);
            // Torque is uniform in [-rotationPower/2, rotationPower/2), so -50 to 50 with the
            // default of 100.
            rb.AddTorque((Random.value - 0.5f) * rotationPower);

            // Weapon
            if (weaponPrefab != null)
            {
                GameObject weapon = Instantiate(weaponPrefab, transform.position, transform.rotation, transform.parent);
                Rigidbody2D weaponRb = weapon.GetComponent<Rigidbody2D>();
                if (weaponRb != null)
                {
                    // The weapon flies the opposite way horizontally: (-1000, 1000) in the same
                    // example.
                    weaponRb.AddForce(-direction.normalized * horizontalLaunchPower + Vector2.up * verticalLaunchPower);
                    weaponRb.AddTorque((Random.value - 0.5f) * rotationPower);
                }
            }

            GameplayDirector.instance.currentMinionMassacreCount++;

            // The massacre ending counter rises only for flagged spawners hit with a weapon. The
            // minion count above rises on every spawn except the super hero case, which returns
            // earlier.
            if (canTriggerMassacreEnding && lastDamage != null && lastDamage.WithWeapon)
            {
                GameplayDirector.instance.IncreaseMassacreCounter();
            }

            Destroy(gameObject);
        }
    }
}
