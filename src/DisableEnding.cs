/*
 * The first activation adds endingType to the director's disabled endings; later activations add
 * nothing.
 */
using UnityEngine;

public class DisableEnding : MonoBehaviour
{
    public EndingTypes endingType;

    private bool triggered;

    private void Activate_()
    {
        if (!triggered)
        {
            triggered = true;
            GameplayDirector.instance.disabledEndings.Add(endingType);
        }
    }
}
