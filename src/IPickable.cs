/*
 * Contract for a pickable item: its transform, the item type it displays, and its pickup
 * callbacks.
 */
using UnityEngine;


public interface IPickable
{
    Transform Transform { get; }
    ItemTypes ItemToDisplay { get; }
    void OnItemPicked();
    void OnAnimationEnded();
}
