/*
 * Contract that supplies the narration interactions an object offers, as an array.
 */
using UnityEngine;

public interface INarrrationInteraction
{
    NarrationInteractionData[] GetInteractions();
}
