/*
 * Watches whether the hero stays still in water. The chronometer is started when the hero enters
 * the trigger and again on every frame the hero moves, and it is paused when the hero leaves. When
 * Passed(timeToTriggerEnding) holds and the hero's velocity is exactly zero, an EndLauncher on
 * this object, if there is one, launches the ending.
 */
using UnityEngine;

public class SwimAreaHypothermia : MonoBehaviour
{
    [SerializeField] private float timeToTriggerEnding;

    private Chronometer chronometer;
    private Hero hero;

    /// <summary>
    /// Set only by trigger enter and exit of a collider carrying a Hero component.
    /// </summary>
    private bool inWater;

    private void Awake()
    {
        chronometer = new Chronometer(false, false);
    }

    void Start()
    {
        hero = Hero.instance;
    }

    void Update()
    {
        if(inWater)
        {
            // The check comes before the Start call below, on the same frame's velocity, so a
            // moving hero never meets it.
            if (chronometer.Passed(timeToTriggerEnding) && hero.character.Velocity == Vector2.zero)
            {
                GetComponent<EndLauncher>()?.LaunchEnding();
            }
            if(hero.character.Velocity != Vector2.zero)
            {
                chronometer.Start();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders whose object has a Hero component count. This local variable hides the
        // field.
        Hero hero = other.GetComponent<Hero>();
        if (hero != null)
        {
            inWater = true;
            chronometer.Start();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        Hero hero = other.GetComponent<Hero>();
        if (hero != null)
        {
            inWater = false;
            chronometer.Pause();
        }
    }
}
