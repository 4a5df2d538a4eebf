/*
 * Step that finishes once the hero's character reports being grounded.
 */
using UnityEngine;

public class WaitToGroundCinematicStep : CinematicStepBase {
    public override bool IsDone() {
        return Hero.instance.character.Grounded;
    }
}
