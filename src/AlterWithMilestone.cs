using UnityEngine;
using Atto;
public class AlterWithMilestone : MonoBehaviour {
    [SerializeField] ProgressAlterationType alterationType;
    [SerializeField] MilestoneTypes milestoneType;
    [SerializeField] bool preventMilestoneEvent;

    void Start() {
        // Listens for the milestone only while it is still locked (shown for HideIfTrue, hidden
        // otherwise). Subscribing is skipped if events are turned off.
        if (enabled && Alter() == (alterationType == ProgressAlterationType.HideIfTrue) && !preventMilestoneEvent) {
            Core.Get<IEventService>().Suscribe<E_MilestoneAchieved>(gameObject, OnMilestoneAchieved);
        }
    }

    void OnMilestoneAchieved(E_MilestoneAchieved e) {
        if (e.milestone == milestoneType) {
            Alter();
        }
    }

    bool Alter() {
        var progressService = Core.Get<IProgressionService>();
        var milestoneUnlocked = progressService.IsMilestoneUnlocked(milestoneType);
        var alterationIsHideIfTure = alterationType == ProgressAlterationType.HideIfTrue;

        // Works as XOR: DisplayIfTrue shows when unlocked, HideIfTrue shows when locked.
        var finalValue = (milestoneUnlocked && !alterationIsHideIfTure)
            || (!milestoneUnlocked && alterationIsHideIfTure);

        gameObject.SetActive(finalValue);
        return finalValue;
    }
}
