/*
 * Plays the hero tripping: a jump arc forward, a slide along the ground, and a pause, all in one
 * DOTween sequence. Animation and dust are timed as fractions of the flight. FALL is forced for
 * the first 80% of the flight, and FACEPLANT takes over from there until after the pause. The step
 * is done once the pause ends.
 */
using DG.Tweening;
using PlatformerPro;
using UnityEngine;

public class LonkTripOnCinematicStep : CinematicStepBase
{
    public float flyingTime;
    public float height;
    public float width;
    public float slidingTime;
    public float RelativeSlidingMovement;
    public float delayAfterEnd;
    public float faceplantTimeAdded;
    public ParticleSystem dustParticles;

    private bool done;

    public override void RunStep(CinematicManager manager)
    {
        var hero = Hero.instance;
        var sequence = DOTween.Sequence();

        // FALL lasts flyingTime * 0.8, which is exactly when the inserted FACEPLANT callback
        // fires. The two animations hand over without a gap.
        hero.character.ForceAnimation(AnimationState.FALL, flyingTime * .8f);


        // The horizontal move and the vertical yoyo are joined so they run together. The Y tween
        // rises by height over half the flight and returns over the other half, so the two loops
        // together last flyingTime and the hero lands back at the starting height.
        sequence
            .Append(hero.transform.DOMoveX(width, flyingTime)
                .SetRelative()
                .SetEase(Ease.Linear)
            ).Join(hero.transform.DOMoveY(height, flyingTime * .5f)
                .SetRelative()
                .SetEase(Ease.OutQuad)
                .SetLoops(2, LoopType.Yoyo)
            ).Append(hero.transform.DOMoveX(RelativeSlidingMovement, slidingTime)
                .SetRelative()
                .SetEase(Ease.OutQuad)
            ).AppendInterval(delayAfterEnd)
            .AppendCallback(() => { done = true; })
            .InsertCallback(flyingTime * 0.8f, () => hero.character.ForceAnimation(AnimationState.FACEPLANT, flyingTime * .2f + slidingTime + delayAfterEnd + faceplantTimeAdded))
            .InsertCallback(flyingTime * 0.9f, () => dustParticles.Emit(50));
    }

    public override bool IsDone() => done;
}
