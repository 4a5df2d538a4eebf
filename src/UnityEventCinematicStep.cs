/*
 * Step that invokes the serialized UnityEvent listeners once and reports done at once.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnityEventCinematicStep : CinematicStepBase {
    [SerializeField] UnityEvent events;
    public override bool IsDone() {
        return true;
    }

    public override void RunStep(CinematicManager manager) {
        events.Invoke();
    }
}
