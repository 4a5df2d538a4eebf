/*
 * Walks the hero to the x position of a target transform within a timeout. If faceToPoint is set,
 * the hero then turns toward another point. The step finishes only after the last of these actions
 * completes.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class MoveHorizontallyToCinematicStep : CinematicStepBase
{

    public Transform to;
    public float movementTimeout = 10f;
    [SerializeField] private bool faceToPoint;
    [SerializeField, ShowIf("faceToPoint")] private Transform point;

    private bool done;

    public override void RunStep(CinematicManager manager)
    {
        // The completion callback does not check the move's result, so the step also continues
        // after the timeout.
        Hero.instance.MoveTo(to.position.x, movementTimeout).Done(result =>
        {
            if (faceToPoint)
            {
                // The argument is true when the point lies to the right of the hero, measured
                // after the move.
                Hero.instance.FaceTo(point.position.x - Hero.instance.transform.position.x > 0).Done(() => done = true);
            }
            else
                done = true;
        });
    }

    public override bool IsDone() => done;
}
