/*
 * Contract that pairs an availability flag with the interaction it covers.
 */
using UnityEngine;

public interface IInteractable 
{
    bool IsInteractionAvailable { get; }
    void Interact();
}
