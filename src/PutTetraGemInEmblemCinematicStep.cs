/*
 * Animates the tetragems being placed in the wall emblem, using a coroutine started on the
 * manager. The hero is held in the picking animation. The tetraforce dummy rises to the emblem's
 * height after a delay, and when it arrives each gem dummy moves to its collect position. The step
 * finishes after tetraGemsAnimationTime, with an optional camera shake, whether or not the tweens
 * have finished.
 */
using Atto;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PutTetraGemInEmblemCinematicStep : CinematicStepBase
{
    [SerializeField] private float tetraGemsAnimationTime;
    [SerializeField] private float gemsDelayBeforeGoingUp;
    [SerializeField] private float gemsAheadAnimationTime;
    /// <summary>
    /// Values of 0 or below mean the picking animation uses tetraGemsAnimationTime instead.
    /// </summary>
    [SerializeField] private float overridePickupTime = -1;
    
    [SerializeField] private GameObject tetraForceDummy;
    [SerializeField] private Transform tetraForceWallEmblem;
    [SerializeField] private TetraGemAnimation[] tetragemDummies;
    [SerializeField] private Com.LuisPedroFonseca.ProCamera2D.ShakePreset gemsInPlaceShakePreset;

    private bool done;

    
    public override bool IsDone() => done;
    public override void RunStep(CinematicManager manager)
    {
        manager.StartCoroutine(RunStepCoroutine(manager));
    }

    IEnumerator RunStepCoroutine(CinematicManager manager){

        Hero.instance.character.ForceAnimation(PlatformerPro.AnimationState.PICKING, overridePickupTime > 0 ? overridePickupTime : tetraGemsAnimationTime);
        tetraForceDummy.SetActive(true);

        // Only the Y coordinate moves toward the emblem. The gems are sent out when the rise ends,
        // at gemsDelayBeforeGoingUp + gemsAheadAnimationTime seconds. For example, with 0.5 + 1 =
        // 1.5 s and tetraGemsAnimationTime 2, the step ends 0.5 s after the gems start moving.
        tetraForceDummy.transform.DOMoveY(tetraForceWallEmblem.position.y, gemsAheadAnimationTime)
            .SetDelay(gemsDelayBeforeGoingUp)
                .OnComplete(() => {
                    foreach (var item in tetragemDummies)
                    {
                        item.MoveToCollectPosition();
                    }
                });
        
        yield return new WaitForSeconds(tetraGemsAnimationTime);
        
        // The shake is optional; leaving the preset unassigned skips it.
        if( gemsInPlaceShakePreset != null)
        {
            Core.Get<IEventService>().Trigger(new E_CameraShake() { shakePreset = this.gemsInPlaceShakePreset });
        }
        
        done = true;
    }
}
