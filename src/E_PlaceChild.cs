/*
 * Event data: a child id, a RectTransform and sibling index.
 */
using UnityEngine;

public class E_PlaceChild
{
    public ChildManagerIDs id;
    public RectTransform transform;
    public int siblingIndex;
}
