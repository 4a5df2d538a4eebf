/*
 * Counts hits and loads a configured ending after ten spaced-out hits, provided the last hit comes
 * from the Sword, the ending is not Recursion and the ending was still locked when the scene
 * started.
 */
using Atto;
using UnityEngine;

public class SadismDetector : MonoBehaviour
{
    private int health = 10;
    private float delayBetweenDamages = 0.25f;
    public EndingTypes endingAtZeroHealth;

    private bool endingLocked;
    private float lastHitTime;

    void Start()
    {
        endingLocked = !Core.Get<IProgressionService>().IsEndingUnlocked(endingAtZeroHealth);
    }

    private void OnDamage(Damage damage)
    {
        // Hits within 0.25 s of the last counted one are ignored; health keeps falling below zero,
        // so a later Sword hit can still trigger the ending.
        if (Time.time - lastHitTime > delayBetweenDamages)
        {
            lastHitTime = Time.time;
            health--;
            if (health <= 0 && damage.item == ItemTypes.Sword
                            && endingAtZeroHealth != EndingTypes.Recursion
                            && endingLocked)
            {
                GameplayDirector.LoadEnding(endingAtZeroHealth, 0.5f);
            }
        }
    }
    
}
