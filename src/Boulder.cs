/*
 * Lets the hero blow up a boulder group. Entering the trigger makes this boulder the hero's
 * current bomb, and leaving clears it. Explode scatters, shrinks and spins every sibling under the
 * shared parent. It then records the parent's sibling index as removed, loads endingOnExplode
 * unless it is None, and hides the whole group after about a second.
 */
using DG.Tweening;
using UnityEngine;

public class Boulder : MonoBehaviour
{
    public EndingTypes endingOnExplode;
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Hero.instance.currentBomb = this;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        Hero.instance.currentBomb = null;
    }

    public void Explode()
    {
        foreach (Transform brother in transform.parent)
        {
            var col = brother.GetComponent<Collider2D>();
            if (col != null) col.enabled = false;

            var duration = Random.Range(0.5f, 1f);
            brother.transform.DOMoveX(Random.Range(-2f, 2f), duration).SetRelative().SetEase(Ease.Linear);
            // Two yoyo loops rise then fall back, so each piece takes the full duration to land
            // before it is hidden.
            brother.transform.DOMoveY(Random.Range(0f, 4f), duration * 0.5f).SetRelative().SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                DOTween.Sequence().InsertCallback(0.01f, () =>
                {
                    brother.gameObject.SetActive(false);
                });
            });

            brother.transform.DOScale(0, duration).SetEase(Ease.InBack);
            brother.transform.DORotate(Vector3.forward * Random.value * 360, duration);
        }

        if (endingOnExplode != EndingTypes.None)
        {
            GameplayDirector.LoadEnding(endingOnExplode);
        }

        BoulderManager.AddRemovedBoulder(transform.parent.GetSiblingIndex());
        DOTween.Sequence().InsertCallback(1.01f, () =>
        {
            transform.parent.gameObject.SetActive(false);
        });
    }
}
