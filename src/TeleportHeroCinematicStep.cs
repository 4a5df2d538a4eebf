/*
 * Step that moves the hero instantly to the destination's world position and reports done at once.
 */
using UnityEngine;
[System.Serializable]
public class TeleportHeroCinematicStep : CinematicStepBase {
    [SerializeField] Transform destination;
    public override bool IsDone() {
        return true;
    }

    public override void RunStep(CinematicManager manager) {
        Hero.instance.transform.position = destination.position;
    }
}
