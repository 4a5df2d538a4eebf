/*
 * Moves a fairy along a Lissajous curve around its start point and flips the sprite toward its
 * direction of travel. Movement pauses while it is hugged. Both hug end and damage lead to
 * SpawnCorpse, which acts only once. It plays the sound and spawns blood, launches a corpse with
 * random force and torque, and counts the kill toward the massacre ending. It may load that
 * ending, then destroys the fairy.
 */
using System;
using UnityEngine;

public class Fairy : MonoBehaviour, IHuggable
{
    public float width = 6;
    public float height = 3;
    public float speed = 1;
    public float lissajous = 3;
    public GameObject bloodParticles;

    float startPhase;
    float currentPhase;
    Vector3 startPosition;
    Vector3 previousPosition;
    SpriteRenderer spriteRenderer;
    bool moving = true;

    public GameObject corpsePrefab;

    public float rotationPower = 10;
    public float horizontalLaunchPower = 10;
    public float verticalLaunchPower = 10;

    public bool canTriggerMassacreEnding = true;
    public AudioSource onKilledFairySound;

    public GameObject hugTarget => gameObject;
    public bool IsHugEnabled => true;
    void Start()
    {
        startPosition = transform.position;
        spriteRenderer = GetComponent<SpriteRenderer>();

        // A random phase from 0 to 100 keeps fairies from moving in step.
        startPhase = UnityEngine.Random.value * 100;
        currentPhase = startPhase;
    }

    void OnHugStart()
    {
        moving = false;
    }

    void OnHugEnd()
    {
        moving = true;
        SpawnCorpse();
    }

    void Update()
    {
        if (moving)
        {
            currentPhase += Time.deltaTime * speed;
            previousPosition = transform.position;
            transform.position = GetPathPoint(currentPhase);
            // True when the fairy moved left this frame.
            spriteRenderer.flipX = (previousPosition.x - transform.position.x > 0) ? true : false;
        }
    }

    void OnDrawGizmosSelected()
    {
        var previousPoint = transform.position;

        // 500 samples at steps of 1/50 cover phase 0 to 10, a little over one and a half x cycles.
        for (int i = 0; i < 500; i++)
        {
            var phase = i / 50f;
            var point = GetPathPoint(phase);
            Debug.DrawLine(point, previousPoint, Color.yellow);
            previousPoint = point;
        }
    }

    Vector3 GetPathPoint(float phase)
    {
        // In play mode the curve is anchored to the saved start, since transform.position is
        // moving. In the editor it follows the object. Example: phase 0 gives an offset of (width,
        // 0).
        if (Application.isPlaying)
            return startPosition + new Vector3(width * Mathf.Cos(phase), height * Mathf.Sin(phase * lissajous), 0f);
        else
            return transform.position + new Vector3(width * Mathf.Cos(phase), height * Mathf.Sin(phase * lissajous), 0f);
    }

    void OnDamage(Damage damage)
    {
        SpawnCorpse();
    }

    bool hasSpawnedCorpse = false;

    void SpawnCorpse()
    {
        // Prevents a second corpse and a second massacre count when both hug end and damage
        // happen.
        if (hasSpawnedCorpse) return;
        hasSpawnedCorpse = true;

        onKilledFairySound?.Play();

        // Kill particles
        if (bloodParticles != null && Time.time - lastParticlesTime > 0.1f)
        {
            lastParticlesTime = Time.time;
            Instantiate(bloodParticles, transform.position, transform.rotation);
        }

        // Launch corpse
        var corpse = Instantiate(corpsePrefab, transform.position, transform.rotation, transform.parent);
        foreach (var rb in corpse.GetComponentsInChildren<Rigidbody2D>())
        {
            rb.AddForce(horizontalLaunchPower * UnityEngine.Random.insideUnitCircle + Vector2.up * verticalLaunchPower);
            // Torque is uniform within plus or minus half of rotationPower.
            rb.AddTorque(((UnityEngine.Random.value - 0.5f) * rotationPower));
        }

        GameplayDirector.instance.currentFairyMassacreCount++;
        // Uses >=, so every kill from the threshold on calls LoadEnding when the flag is set.
        if (canTriggerMassacreEnding && GameplayDirector.instance.currentFairyMassacreCount >= GameplayDirector.instance.fairyMassacreThreeshold)
        {
            GameplayDirector.LoadEnding(EndingTypes.KillAllFairies, 0.5f);
        }

        Destroy(gameObject);
    }

    float lastParticlesTime = 0;

    public bool CanPassObstacles => false;
    public void Hug() { }
}
