/*
 * Unlocks the configured milestone in the progression service whenever Trigger is called.
 */
using UnityEngine;

public class MilestoneTriggerer : MonoBehaviour
{
    [SerializeField]
    MilestoneTypes milestone = MilestoneTypes.PickSwordFromGuardCorpse;

    public void Trigger()
    {
        Atto.Core.Get<IProgressionService>().UnlockMilestone(milestone);
    }
}
