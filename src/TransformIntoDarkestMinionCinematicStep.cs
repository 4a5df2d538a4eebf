/*
 * Step that plays the darkest minion's initial boss animation, switches it to attack mode when
 * that finishes, then reports done.
 */
using UnityEngine;

public class TransformIntoDarkestMinionCinematicStep : CinematicStepBase {
    bool done;
    public override bool IsDone() {
        return done;
    }

    public override void RunStep(CinematicManager manager) {
        DarkestMinion.instance.InitialBossAnimation().Done(() => {
            DarkestMinion.instance.SetToAttackMode();
            done = true;
        });
    }
}
