/*
 * Loads the destroy-all-pots ending when the pot being broken is the last one found in the scene.
 */
using UnityEngine;

public class PotBraker : Braker
{
    protected override void OnDamageApplied()
    {
        PotBraker[] brakers = FindObjectsOfType<PotBraker>();

        // The count still includes this pot, so one or fewer means it was the last.
        if (brakers.Length <= 1)
        {
            GameplayDirector.LoadEnding(EndingTypes.DestroyAllPots, 0.5f);
        }
    }
}
