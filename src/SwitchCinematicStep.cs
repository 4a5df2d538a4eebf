/*
 * Step that flips the active state of every listed object and reports done at once.
 */
using UnityEngine;

public class SwitchCinematicStep : CinematicStepBase {
    [SerializeField] GameObject[] itemsToSwitch;
    public override bool IsDone() {
        return true;
    }

    public override void RunStep(CinematicManager manager) {
        foreach (var item in itemsToSwitch) {
            item.SetActive(!item.activeSelf);
        }
    }

}
