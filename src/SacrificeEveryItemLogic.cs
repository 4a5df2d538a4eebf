/*
 * Runs a loop of step animations keyed by state, showing each listed sprite once in random order,
 * scaling it up, flinging it off and fading it, until none remain. Completion listeners chain the
 * states: GoToInside goes to Sacrifice after picking a sprite, or to End when the list is empty;
 * Sacrifice goes to GoToOutside, then Wait, then back to GoToInside. Every state reached needs a
 * dictionary entry, since a missing key throws.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

#pragma warning disable 0168
public class SacrificeEveryItemLogic : SerializedMonoBehaviour
{
    public SpriteRenderer sacrificeSpriteRenderer;
    
    public float sacrificeMaxDistance = 3f;
    public float sacrificeTime = 1f;
    public float delayBetweenSacrificeAnimation = 0.2f;
    public float finalScaleItem = 1.5f;

    public Dictionary<SacrificeItemStates, DOTweenAnimation> sacrificeSteps = new Dictionary<SacrificeItemStates, DOTweenAnimation>();

    public List<Sprite> spritesToSacrifice;
    private SacrificeItemStates currentStep;
    
    public enum SacrificeItemStates {
        GoToInside, Sacrifice, GoToOutside, Wait, End
    }

    void Start()
    {
        InitializeStates();
        // currentStep starts at GoToInside, the enum's first value, so this first call deactivates
        // and then restarts that same step.
        NextStep(currentStep);
        sacrificeSpriteRenderer.transform.localScale = Vector3.zero;
    }

    void InitializeStates()
    {
        sacrificeSteps[SacrificeItemStates.GoToInside].onComplete.AddListener(PrepareSacrifice);
        sacrificeSteps[SacrificeItemStates.Sacrifice].onComplete.AddListener(() => NextStep(SacrificeItemStates.GoToOutside));
        sacrificeSteps[SacrificeItemStates.GoToOutside].onComplete.AddListener(() => NextStep(SacrificeItemStates.Wait));
        sacrificeSteps[SacrificeItemStates.Wait].onComplete.AddListener(() => NextStep(SacrificeItemStates.GoToInside));
    }

    void PrepareSacrifice()
    {
        if (spritesToSacrifice.Count > 0)
        {
            SetNextSprite();
            SacrificeItemBehaviour(sacrificeSpriteRenderer);
            NextStep(SacrificeItemStates.Sacrifice);
        }
        else
        {
            NextStep(SacrificeItemStates.End);
        }
    }

    void SetNextSprite()
    {
        // The integer overload excludes the upper bound, so the index is valid; removing the entry
        // means no sprite repeats.
        var index = Random.Range(0, spritesToSacrifice.Count);
        sacrificeSpriteRenderer.sprite = spritesToSacrifice[index];
        spritesToSacrifice.RemoveAt(index);
    }
    
    void SacrificeItemBehaviour(SpriteRenderer spriteRenderer)
    {
        // Integer angles 0 to 179 rotate the right vector, e.g. 90 points straight up, so the item
        // flies up to sacrificeMaxDistance into the upper half.
        var direction = Quaternion.Euler(0f, 0f, Random.Range(0, 180)) * Vector3.right * sacrificeMaxDistance;

        spriteRenderer.color = Color.white;
        spriteRenderer.transform.localPosition = Vector3.zero;
        
        // With sacrificeTime 1: a 0.3 s scale-up, a 0.2 s pause, then a 0.7 s move whose fade runs
        // from 0.2 s to 0.7 s into it.
        DOTween.Sequence()
            //Spawn sacrifice item
            .Append(spriteRenderer.transform.DOScale(finalScaleItem, sacrificeTime * 0.3f).SetEase(Ease.OutBack))
            // Appear in secret place
            .AppendInterval(delayBetweenSacrificeAnimation)
            // Sacrifice
            .Append(spriteRenderer.transform.DOLocalMove(direction, sacrificeTime * 0.7f).SetEase(Ease.InQuad))
            // Sacrifice fade out
            .Join(spriteRenderer.DOFade(0f, sacrificeTime * 0.5f).SetDelay(sacrificeTime * 0.2f))
            .OnComplete(() => spriteRenderer.transform.localScale = Vector3.zero);
    }
    
    void NextStep(SacrificeItemStates step)
    {
        sacrificeSteps[currentStep].gameObject.SetActive(false);
        sacrificeSteps[step].gameObject.SetActive(true);
        sacrificeSteps[step].DORestart();
        currentStep = step;
    }

    public void OnDrawGizmos()
    {
    }
}
