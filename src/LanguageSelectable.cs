/*
 * Option picker whose choices are the language codes from the localization service. Each code is
 * stored as stringValue, and all of them share one localized label key.
 */
using System.Collections.Generic;
using Atto;
using UnityEngine;

public class LanguageSelectable : OptionSelectable
{
    [SerializeField] I2.Loc.LocalizedString languageKey;

    protected override void InitializeOptionList(List<OptionElement> elements)
    {
        // Discards any choices set in the inspector before the codes are added.
        elements.Clear();
        InitializeLanguages();
    }

    void InitializeLanguages()
    {
        var languages = Core.Get<ILocalizationService>().GetLanguageCodes();

        foreach (var l in languages)
        {
            elements.Add(new OptionElement
            {
                localizedText = languageKey,
                stringValue = l,
            });
        }
    }
}
