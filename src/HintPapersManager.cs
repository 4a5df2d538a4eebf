/*
 * Shows a random subset of the hint papers under this object and hides the rest. A paper is
 * identified by its child sibling index, matched against the hint indices that progression reports
 * as available.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintPapersManager : MonoBehaviour
{
    [SerializeField] int maxVisiblePapers;

    void Start()
    {
        ActivateRandomPapers();
    }

    void ActivateRandomPapers()
    {
        var papersToActivate = GetPapersToActivate();
        // Unchosen children are deactivated, while chosen ones keep whatever active state they
        // already had.
        foreach(Transform child in transform)
        {
            if (!papersToActivate.Contains(child.GetSiblingIndex()))
                child.gameObject.SetActive(false);
        }
    }

    List<int> GetPapersToActivate()
    {
        var progressionService = Atto.Core.Get<IProgressionService>();
        // Counts the endings still locked. When this is zero or less the list stays empty and
        // every paper is hidden.
        var availablePapersToActivate = progressionService.EndingsEnabled - progressionService.UnlockedEndingsCount;
        var papersToActivate = new List<int>();
        if (availablePapersToActivate > 0)
        {
            var availableHints = progressionService.GetAvailableHints(transform.childCount);
            int rand = 0, hintIndex = 0;
            bool found = false;
            // Takes the smallest of three limits. For example, maxVisiblePapers 3, 5 available
            // hints and 2 locked endings show 2 papers.
            int count = Mathf.Min(maxVisiblePapers, availableHints.Count, availablePapersToActivate);
            for(int i = 0; i < count; i++)
            {
                TryAddPaper(papersToActivate, availableHints, ref rand, ref hintIndex, ref found);
            }
        }
        return papersToActivate;
    }

    /// <summary>
    /// Draws up to ten times, retrying any hint already picked. If all ten draws repeat, nothing is
    /// added, so fewer papers than count can end up visible.
    /// </summary>
    private void TryAddPaper(List<int> papersToActivate, List<int> availableHints, ref int rand, ref int hintIndex, ref bool found)
    {
        found = false;
        for (int c = 0; c < 10 && !found; c++)
        {
            rand = Random.Range(0, availableHints.Count);
            hintIndex = availableHints[rand];
            if (!papersToActivate.Contains(hintIndex))
            {
                papersToActivate.Add(hintIndex);
                found = true;
            }
        }
    }

    GameObject GetPaper(int selectedId)
    {
        return transform.GetChild(selectedId).gameObject;
    }
}
