/*
 * Marks a position tied to an ending; an Inspector button sets its ending type from its order
 * among its siblings.
 */
using UnityEngine;
using Sirenix.OdinInspector;
public class EndingPositionMarker : MonoBehaviour {
    public bool undefindedPosition;
    public EndingTypes endingType;

    [Button("UpdateEndingType")]
    public void UpdateEndingType()
    {
        // Sibling index 0 maps to enum value 1, and index 2 to value 3.
        endingType = (EndingTypes)(transform.GetSiblingIndex() + 1);
    }
}
