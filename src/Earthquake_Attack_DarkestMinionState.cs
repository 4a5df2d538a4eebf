/*
 * Earthquake attack built from two DOTween sequences. The minion rises to topMidlePoint, hangs
 * there, then drops to midlePoint with the jump hazard on. On landing it plays effects, shakes the
 * camera and calls Hero.instance.Paralize. After stayInFloor the first sequence calls DashAttack,
 * which builds a second sequence: a charge toward the hero, a shake, timeStuck spent stuck, then
 * GoToRelax. Both sequences are kept in fields so OnStop can kill whichever one is alive.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Atto;
using Sirenix.OdinInspector;
using Com.LuisPedroFonseca.ProCamera2D;

[Serializable]
public class Earthquake_Attack_DarkestMinionState : Attack_DarkestMinionState
{
    [SerializeField] float timeParalized = 0.7f;
    [SerializeField] Transform topMidlePoint;
    [SerializeField] Transform midlePoint;

    [SerializeField] float jumpingTime = 0.8f;
    [SerializeField] float stayInAir = 0.5f;
    [SerializeField] float fallTime = 0.1f;
    [SerializeField] float stayInFloor = 0.8f;

    [SerializeField] ShakePreset jumpShake;
    [SerializeField] ShakePreset dashShake;

    [SerializeField] float dashTime = 1f;
    [SerializeField] float timeStuck = 0.5f;
    [SerializeField, Range(0.0f, 1.0f)] float activateDashHazardAt = 0.8f;

    [SerializeField] ParticleSystem landingParticles;
    [SerializeField] AudioSource landingSound;

    Sequence sequence;
    Sequence dashSequence;

    protected override void OnInit()
    {
        this.state = DarkestMinionStates.EarthQuake;
    }

    protected override void OnStart()
    {
        sequence = DOTween.Sequence();

        sequence.AppendCallback(() => 
        {
            darkestMinionInstance.ActivateHurtBox(false);
        })
        .Append(transform.DOMove(topMidlePoint.position, jumpingTime)).AppendInterval(stayInAir)
        .AppendCallback(() => 
        {
            darkestMinionInstance.ActivateHazard(DarkestMinion.Hazards.Jump, true); 
        })
        .Append(transform.DOMove(midlePoint.position, fallTime).SetEase(Ease.Linear))
        .AppendCallback(()=> 
        {
            landingParticles.Play();
            landingSound.Play();

            darkestMinionInstance.ActivateHazard(DarkestMinion.Hazards.Jump, false);
            Core.Get<IEventService>().Trigger(new E_CameraShake() { shakePreset = jumpShake });
            Hero.instance.Paralize(timeParalized);
        })
        .AppendInterval(stayInFloor).AppendCallback(DashAttack)
        .OnKill(() => 
        {
            darkestMinionInstance.ActivateHazard(DarkestMinion.Hazards.Jump, false);
        });
    }

    private void DashAttack()
    {
        darkestMinionInstance.LookAtHero();

        // The dash target is read while this sequence is built, right after LookAtHero;
        // Ease.InBack dips backward before the charge.
        dashSequence = DOTween.Sequence();

        dashSequence.AppendCallback(() => 
        {
            darkestMinionInstance.ActivateHurtBox(false);
            darkestMinionInstance.SetChargeState(DarkestMinion.ChargeStates.Dash);

        })
        .Append(transform.DOMove(darkestMinionInstance.GetPointInHeroDirection(), dashTime).SetEase(Ease.InBack))
        .AppendCallback(()=>
        {
            Core.Get<IEventService>().Trigger(new E_CameraShake() { shakePreset = dashShake });
            
            darkestMinionInstance.ActivateHazard(DarkestMinion.Hazards.Dash, false); 
            darkestMinionInstance.SetChargeState(DarkestMinion.ChargeStates.Stuck);

        })
        .AppendInterval(timeStuck).AppendCallback(()=> 
        {
            darkestMinionInstance.SetChargeState(DarkestMinion.ChargeStates.Unstuck);
            GoToRelax();
        })
        .InsertCallback(CalculateDashHazardActivationTime(), ()=> darkestMinionInstance.ActivateHazard(DarkestMinion.Hazards.Dash, true));
    }

    float CalculateDashHazardActivationTime()
    {
        return dashTime * activateDashHazardAt;
    }

    protected override void OnStop()
    {
        // Null-conditional because OnStop may run before OnStart built sequence or before
        // DashAttack created dashSequence.
        sequence?.Kill();
        dashSequence?.Kill();
    }

    protected override void OnDrawGizmo(Transform transform)
    {
        
    }

    protected override void OnUpdate()
    {
       
    }
}
