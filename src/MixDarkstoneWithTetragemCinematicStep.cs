/*
 * Stages the darkstone merging with the tetragems and the hero turning into the dark lord, as one
 * DOTween sequence. First the darkstone shakes while every gem dummy is pulled toward the centre.
 * Then a flash fades in and the listed sprites go black above it. The darkstone is attached to the
 * gem pivot, which returns to the hero, and the sprites fade out. Behind the flash the hero
 * transforms. Finally the flash fades out, the dark background, message and sound play, and the
 * sprites get back the sorting order and colour saved in AwakeStep.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[Serializable]
public class MixDarkstoneWithTetragemCinematicStep : CinematicStepBase
{
    [SerializeField] private Transform tetragemDummyPivot;
    [SerializeField] private Transform darkstone;

    [Title("Mixing darkstone with gems")]
    [SerializeField] private float darkstoneShakeTime = 6f;
    [SerializeField] private float pullToCenterTarget = 500;
    [SerializeField] private TetraGemAnimation[] tetraGemDumies = Array.Empty<TetraGemAnimation>();
    [SerializeField] private float returnGemsToLonk = 5f;
    [SerializeField] private float lastInterval = 1f;

    [Title("Fussion with lonk")]
    [SerializeField] private SpriteRenderer flash;
    [SerializeField] private SpriteRenderer[] turnToBlackSprites;
    [SerializeField] private float InFlashDuration;
    [SerializeField] private float flashInterval;
    [SerializeField] private AudioSource itemSound;

    private bool done;
    /// <summary>
    /// Filled in AwakeStep, before RunStep changes the sprites, so the final callback can put their
    /// original sorting order and colour back.
    /// </summary>
    private SpriteParameters[] previousSpriteParameters;

    public override void AwakeStep(CinematicManager manager)
    {
        PrepareSpriteParameters();
    }

    private void PrepareSpriteParameters()
    {
        previousSpriteParameters = new SpriteParameters[turnToBlackSprites.Length];
        for (int i = 0; i < turnToBlackSprites.Length; i++)
        {
            previousSpriteParameters[i].sortingOrder = turnToBlackSprites[i].sortingOrder;
            previousSpriteParameters[i].color = turnToBlackSprites[i].color;
        }
    }

    public override bool IsDone() => done;

    public override void RunStep(CinematicManager manager)
    {
        // Done before the shake so that the darkstone's parent sits exactly where the darkstone
        // is.
        AlignDarkstoneWithPivot();

        var sequence = DOTween.Sequence();
        sequence.Append(darkstone.DOShakePosition(darkstoneShakeTime, 0.1f, 100, 90, false, true));
        sequence.Join(
            DOTween.To(() => { return tetraGemDumies[0].pullToCenter; }, x =>
            {
                for (int i = 0; i < tetraGemDumies.Length; i++)
                {
                    tetraGemDumies[i].pullToCenter = x;
                }
            }, pullToCenterTarget, darkstoneShakeTime).SetEase(Ease.Linear));

        sequence.Append(flash.DOFade(1, InFlashDuration));

        for (int i = 0; i < turnToBlackSprites.Length; i++)
        {
            // The sorting order is raised while the sequence is being built, that is when the step
            // starts and not when the flash begins. These sprites draw above the flash from the
            // outset.
            turnToBlackSprites[i].sortingOrder = flash.sortingOrder + 10;
            sequence.Join(turnToBlackSprites[i].DOColor(Color.black, InFlashDuration));
        }

        sequence.AppendInterval(flashInterval);

        sequence.AppendCallback(() =>
        {
            // After reparenting, the darkstone travels with the gem pivot on its way back to the
            // hero.
            darkstone.SetParent(tetragemDummyPivot);
        });

        sequence.Append(TetraForceDummyGoBackToHeroCinematicStep.TriggerGoBack(tetragemDummyPivot, returnGemsToLonk));

        for (int i = 0; i < turnToBlackSprites.Length; i++)
        {
            // This is an absolute time: 2 s before the gem-return tween ends. For example, shake
            // 6, flash-in 0.5, interval 1 and return 5 start the fade at 10.5 s. It runs for 2.5
            // s, ending at 13.0 s, which is 0.5 s after the return. Because the fade outlasts the
            // return, the sequence gets longer and lastInterval starts after it.
            sequence.Insert(darkstoneShakeTime + InFlashDuration + flashInterval + returnGemsToLonk - 2f, turnToBlackSprites[i].DOFade(0, returnGemsToLonk * 0.5f));
        }

        sequence.AppendInterval(lastInterval);

        sequence.AppendCallback(() =>
        {
            Hero.instance.TransformIntoDarkLord();
            tetragemDummyPivot.gameObject.SetActive(false);

            // The hero is drawn 10 below the flash. While the flash is fully opaque the new form
            // stays covered, and it appears as the next tween fades the flash out.
            Hero.instance.spriteRenderer.color = Color.white;
            Hero.instance.spriteRenderer.sortingOrder = flash.sortingOrder - 10;
        });

        sequence.Append(flash.DOFade(0, InFlashDuration));

        sequence.AppendCallback(() =>
        {
            DarkBgController.instance.SetDarkBg();
            TreasureTextManager.DisplayMessageByLocalizationKey("narrations/darklord", 5f);
            itemSound.Play();

            for (int i = 0; i < turnToBlackSprites.Length; i++)
            {
                // Restoring the saved colour undoes both the black tint and the fade to zero
                // alpha.
                turnToBlackSprites[i].sortingOrder = previousSpriteParameters[i].sortingOrder;
                turnToBlackSprites[i].color = previousSpriteParameters[i].color;
            }
        });

        sequence.OnComplete(() =>
        {
            done = true;
        });
    }

    /// <summary>
    /// Moves the parent onto the darkstone's world position. The darkstone's local offset is then
    /// zeroed so it stays in place, now at the parent's origin.
    /// </summary>
    void AlignDarkstoneWithPivot()
    {
        darkstone.parent.position = darkstone.position;
        darkstone.localPosition = Vector3.zero;
    }

    struct SpriteParameters
    {
        public int sortingOrder;
        public Color color;
    }
}
