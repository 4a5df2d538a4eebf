/*
 * Localization contract built on I2 Localization and TextMeshPro: it gets and sets the language,
 * lists language codes and names, resolves strings for keys, endings, items and camera zones, and
 * supplies fonts by FontType.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public enum FontType
{
    Default,
    Outline
}

public interface ILocalizationService
{
    bool IsLanguageSelected { get; }
    string CurrentLanguage { get; set; }
    event Action onLocalizeEvent;

    EndingStrings GetEndingString(EndingTypes ending);
    string GetLocalizedCameraZone(string name);
    string GetLocalizedItem(ItemTypes item);
    string GetLocalizedString(string key);
    List<string> GetLanguageCodes();
    string GetLanguageName(string languageCode);
    TMP_FontAsset GetFont(FontType fontType);
    void Refresh();
}
