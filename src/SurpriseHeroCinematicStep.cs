/*
 * Cinematic step that, once elapsed time passes delay, turns the hero the set way, shows an
 * exclamation, hops it up and back, and holds idle; it ends at duration + delay + timeToEndStep,
 * hiding the exclamation.
 */
using Atto;
using DG.Tweening;
using PlatformerPro;
using UnityEngine;

public class SurpriseHeroCinematicStep : CinematicStepBase {

    public float delay = .2f;
    public float duration = .5f;
    public float distance = 1.5f;
    public bool faceToRight;
    public float timeToEndStep;
    bool surprised = false;
    public override void UpdateStep(CinematicManager manager) {
        if (elapsedTime > delay) {
            if (!surprised) {
                Hero.instance.FaceTo(faceToRight);
                Hero.instance.VisibleExclamation = true;
                // Negative distances clamp to 0; each yoyo half takes duration/2, so the whole hop
                // lasts duration.
                Hero.instance.transform.DOMoveY(Mathf.Max(0f, distance), duration * .5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).SetRelative();
                Hero.instance.character.ForceAnimation(PlatformerPro.AnimationState.idle, duration);
                surprised = true;
            }
        }
    }

    public override void EndStep(CinematicManager manager) {
        Hero.instance.VisibleExclamation = false;
    }


    public override bool IsDone() {
        return elapsedTime > duration + delay + timeToEndStep ;
    }
}
