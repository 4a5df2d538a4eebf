/*
 * Knocks a 2D rigidbody away from whatever damaged it, or away from the hero when broken. It adds
 * a random spin and spawns particles at most once every 0.25 s. Initialize runs its body only once
 * and is called from both Start and Break, so Break works even before Start.
 */
using RSG;
using System;
using UnityEngine;

public class PushableRigidbody : MonoBehaviour, IBreakable
{
    public float horizontalLaunchPower = 100f;
    public float verticalLaunchPower = 100f;
    public float rotationPower = 10f;
    public GameObject spawnOnPush;

    public Rigidbody2D rb;
    private float lastParticlesTime;

    bool initialized = false;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (!initialized)
        {
            if (rb == null)
            {
                rb = GetComponent<Rigidbody2D>();
            }

            // Starts the particle cooldown at initialization, so a push in the first 0.25 s spawns
            // nothing.
            lastParticlesTime = Time.time;

            initialized = true;
        }
    }

    private void OnDamage(Damage damage)
    {
        // Direction from the damage source to this object; only its direction matters, since Push
        // normalizes it.
        Vector2 direction = transform.position - damage.source.position;
        Push(direction);
    }

    private void Push(Vector2 direction)
    {
        // Upward force is added on top of the direction; e.g. a sideways push of (1,0) with both
        // powers at 100 becomes (100,100).
        rb.AddForce(direction.normalized * horizontalLaunchPower + Vector2.up * verticalLaunchPower);
        // Torque is random, between -rotationPower/2 and +rotationPower/2.
        rb.AddTorque((UnityEngine.Random.value - 0.5f) * rotationPower);

        if (spawnOnPush != null && Time.time - lastParticlesTime > .25f)
        {
            lastParticlesTime = Time.time;
            Instantiate(spawnOnPush, transform.position, transform.rotation);
        }
    }

    public void Break()
    {
        Initialize();
        Vector2 diff = transform.position - Hero.instance.transform.position;
        Push(diff);
    }
}
