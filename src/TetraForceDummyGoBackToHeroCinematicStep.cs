/*
 * Step that tweens the dummy vertically to the hero's height, then deactivates it and reports
 * done. TriggerGoBack reads the hero's y when the tween is created, so later hero movement is not
 * followed.
 */
using DG.Tweening;
using UnityEngine;
public class TetraForceDummyGoBackToHeroCinematicStep : CinematicStepBase {
    [SerializeField] float animationTime = .5f;
    [SerializeField] GameObject tetraForceDummy;
    bool done;

    public override bool IsDone() {
        return done;
    }

    public override void RunStep(CinematicManager manager) {
        TriggerGoBack(tetraForceDummy.transform, animationTime).OnComplete(() => {
            tetraForceDummy.SetActive(false);
            done = true;
        }) ;

    }

    public static DG.Tweening.Tweener TriggerGoBack(Transform transform, float animationTime) {
        return transform.DOMoveY(Hero.instance.transform.position.y, animationTime).SetEase(DG.Tweening.Ease.InBack);
    }
}
