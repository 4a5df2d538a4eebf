/*
 * Charges the minion to the waypoint furthest from it along one DOTween sequence. The sequence
 * disables the hurt box, starts the charge animation and moves with an InBack ease. On arrival the
 * minion crashes, shakes the camera and drops the hazard, then it waits timeStuck, unsticks and
 * returns to Relax. An inserted callback switches the dash hazard on part-way through the move.
 */
using Atto;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class Dash_Attack_DarkestMinionState : Attack_DarkestMinionState
{
    [SerializeField] float timeToReachPoint = 2;
    [SerializeField, Range(0, 1)] float activateHazardAt = 0.3f;
    [SerializeField] float timeStuck = 0.5f;
    [SerializeField] private ShakePreset shakePreset;
    private Sequence sequence;


    protected override void OnInit()
    {
        state = DarkestMinionStates.Dash;
    }

    protected override void OnStart()
    {
        sequence = DOTween.Sequence();

        Vector3 point = darkestMinionInstance.GetFurthestWayPoint();

        sequence.AppendCallback(() =>
        {
            darkestMinionInstance.ActivateHurtBox(false);
            darkestMinionInstance.SetChargeState(DarkestMinion.ChargeStates.Dash);
        });

        sequence.Append(transform.DOMove(point, timeToReachPoint).SetEase(Ease.InBack));
        sequence.AppendCallback(() =>
        {
            darkestMinionInstance.SetChargeState(DarkestMinion.ChargeStates.Stuck);
            Core.Get<IEventService>().Trigger(new E_CameraShake { shakePreset = shakePreset });
            darkestMinionInstance.ActivateHazard(DarkestMinion.Hazards.Dash, false);
        });

        sequence.AppendInterval(timeStuck);
        sequence.AppendCallback(() =>
        {
            darkestMinionInstance.SetChargeState(DarkestMinion.ChargeStates.Unstuck);
            GoToRelax();
            
        });

        // Inserted at an absolute time: with timeToReachPoint 2 and activateHazardAt 0.3, the
        // hazard turns on at 0.6 s, during the InBack wind-up.
        sequence.InsertCallback(timeToReachPoint * activateHazardAt, () =>
        {
            darkestMinionInstance.ActivateHazard(DarkestMinion.Hazards.Dash, true);
        });
    }

    protected override void OnStop()
    {
        // Killing the sequence drops its pending callbacks when the state is left early.
        sequence?.Kill();
    }
    protected override void OnDrawGizmo(Transform transform)
    {
    }

    protected override void OnUpdate()
    {
    }
}
