/*
 * Option picker whose choices are the unlocked entries of the OptionUnlockableData on this object
 * or its children. Each entry is stored with its Value as intValue and its description as the
 * label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(OptionUnlockableData))]
public class OptionUnlockable : OptionSelectable
{
    /// <summary>
    /// Rebuilds the choices from the current unlock state without resetting currentIndex or the
    /// shown text.
    /// </summary>
    public void Refresh()
    {
        InitializeOptionList(elements);
    }

    protected override void InitializeOptionList(List<OptionElement> elements)
	{
		elements.Clear();
		FillOptions(elements);
	}

	void FillOptions(List<OptionElement> elements)
	{
		if (this != null)
		{
			// Passing true includes inactive children in the search.
			OptionUnlockableData unlockables = GetComponentInChildren<OptionUnlockableData>(true);
			if (unlockables != null)
			{
				foreach (var u in unlockables.Data)
				{
					if (u.Unlocked)
					{
						elements.Add(new OptionElement
						{
							intValue = u.Value,
							localizedText = u.DescriptionKey,
						});
					}
				}
			}
		}
	}

}
