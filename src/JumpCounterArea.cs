/*
 * Counts the hero's downward entries into this trigger and launches the sibling EndLauncher once
 * the count reaches maxJumps.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class JumpCounterArea : TriggerArea
{
    [Title("Jump Counter values")]
    [SerializeField]
    private int maxJumps;

    private int jumpCounter;
    private EndLauncher maxJumpsEnd;

    private void Awake()
    {
        maxJumpsEnd = GetComponent<EndLauncher>();
    }

    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        var player = collider.GetComponent<Hero>();
        // Only a negative vertical velocity counts, so walking or rising into the area is ignored.
        if (player != null && player.character.Velocity.y < 0)
        {
            jumpCounter++;

            // The count is never reset, so with maxJumps 3 the third downward entry and every
            // later one calls LaunchEnding.
            if (jumpCounter >= maxJumps)
            {
                maxJumpsEnd?.LaunchEnding();
            }
        }
    }
}
