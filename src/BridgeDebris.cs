using UnityEngine;
using DG.Tweening;

public class BridgeDebris : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Sequence seq = DOTween.Sequence();
        // Peak height is 1 to 2 units and the arc takes randomDuration seconds, so a piece lives 0.5
        // to 2 seconds before it is destroyed.
        float randomMaxY = Random.Range(1.0f, 2.0f);
        float randomDuration = Random.Range(0.5f, 2.0f);
        seq.Insert(0.0f, transform.DOMoveX(transform.position.x + Random.Range(-2.0f, 2.0f), randomDuration).SetEase(Ease.Linear));
        seq.Insert(0.0f, transform.DORotate(Vector3.forward * Random.Range(-90.0f, 90.0f), randomDuration).SetEase(Ease.OutQuad));
        seq.Insert(0.0f, transform.DOMoveY(transform.position.y + randomMaxY, randomDuration * 0.5f).SetEase(Ease.OutQuad));
        // The fall starts at the apex time and drops twice the rise, so the piece ends below where
        // it started, e.g. rise 1.5 then fall 3.
        seq.Insert(randomDuration * 0.5f, transform.DOMoveY(transform.position.y - randomMaxY * 2.0f, randomDuration * 0.5f).SetEase(Ease.InQuad));
        // Shrinking fills the last 5% of the arc, so the scale reaches zero just as the fall ends.
        seq.Insert(randomDuration * 0.95f, transform.DOScale(0.0f, randomDuration * 0.05f).SetEase(Ease.InQuad));

        seq.OnComplete(delegate ()
        {
            Destroy(gameObject);
        });
    }
}
