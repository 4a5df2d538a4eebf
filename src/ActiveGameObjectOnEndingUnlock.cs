/*
 * Shows or hides its own GameObject to match the ending unlock condition.
 */
using UnityEngine;

public class ActiveGameObjectOnEndingUnlock : OnEndingUnlock {

    protected override void OnUnlockedCondition(bool active)
    {
        gameObject.SetActive(active);
    }
}
