/*
 * Animates a star whose ending is unlocked: after a short stagger it shrinks, turns white, grows
 * back with overshoot and then wobbles without end. Locked stars keep their look.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ProgressStar : MonoBehaviour
{
    void Start()
    {
        // Sibling index 0 maps to ending value 1, so stars must be ordered like EndingTypes.
        if (Atto.Core.Get<IProgressionService>().IsEndingUnlocked((EndingTypes)(transform.GetSiblingIndex()+1)))
        {
            var seq = DOTween.Sequence();
            // Staggers by sibling index, so the fifth star waits 0.04 s.
            seq.AppendInterval(transform.GetSiblingIndex() * 0.01f);
            seq.Append(transform.DOScale(0, 0.1f).SetEase(Ease.InBack));
            seq.AppendCallback(() => {
                GetComponent<Image>().color = Color.white;
                transform.localScale = Vector3.zero;
                
            });
            seq.Append(transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
            seq.AppendCallback(() =>
            {
                // Loops without end after a random delay of up to one second, so the stars wobble
                // out of step.
                transform.DOPunchRotation(Vector3.forward * 15, 2, 2, 1)
                    .SetDelay(Random.value)
                    .SetLoops(-1);
            });
        }
    }

}
