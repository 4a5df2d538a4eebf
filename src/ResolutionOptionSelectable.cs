using System.Collections.Generic;
using Atto;
using UnityEngine;

/// <summary>
/// Component to handle the update of the different active resolutions for the game
/// </summary>
public class ResolutionOptionSelectable : OptionSelectable
{

    /// <summary>
    /// Rebuilds the list from scratch so resolutions never appear twice.
    /// </summary>
    protected override void InitializeOptionList(List<OptionElement> elements)
    {
        elements.Clear();
        InitializeResolutions(elements);
    }

    /// <summary>
    /// Creates the options for every compatible resolution + the int value of the index
    /// </summary>
    void InitializeResolutions(List<OptionElement> elements)
    {
        Resolution[] resolutions = Core.Get<IOptionsService>().CompatibleResolutions;
        for(int i = 0; i < resolutions.Length; i++)
        {
            var res = resolutions[i];
            OptionElement element = new OptionElement()
            {
                text = string.Format("{0} x {1}, {2}Hz ", res.width, res.height, res.refreshRate),
                intValue = i
            };
            elements.Add(element);
        }
    }
}
