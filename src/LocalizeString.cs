using System;

/// <summary>
/// A serialized localization key, translated on each read through the localization service.
/// </summary>
[Serializable]
public class LocalizeString
{
    public string key;

    public string LocalizedStringResult => Atto.Core.Get<ILocalizationService>().GetLocalizedString(key);
}
