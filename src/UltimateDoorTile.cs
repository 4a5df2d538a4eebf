/*
 * Shows this tile's marker when the ending matched to its place among its siblings is unlocked.
 */
using UnityEngine;
using Atto;

public class UltimateDoorTile : MonoBehaviour
{
    public GameObject  unlockedMarker;

    #region UnityCallbacks

    private void Start()
    {
        // The first sibling maps to enum value 1, the second to 2, and so on, so the order of the
        // tiles in the hierarchy sets which ending each one shows.
        var ending          = (EndingTypes)(transform.GetSiblingIndex() + 1);
        var ending_unlocked = Core.Get<IProgressionService>().IsEndingUnlocked(ending);
        unlockedMarker.SetActive(ending_unlocked);
    }

    #endregion
}
