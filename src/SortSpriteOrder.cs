/*
 * Sets the SpriteRenderer's sorting order to local y times sortScale, rounded; for example, y =
 * 1.26 at scale 10 gives 13.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SortSpriteOrder : MonoBehaviour
{
    public float sortScale = 10f;

    [Button]
    public void Sort()
    {
        GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt(transform.localPosition.y * sortScale);
    }
}
