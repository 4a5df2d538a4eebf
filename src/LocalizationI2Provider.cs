/*
 * Wraps I2 Localization's LocalizationManager. Lookup keys are built from format templates, and
 * translations are fetched with localization parameters applied. The chosen language code is
 * stored in an IDataBase, and the manager's localize event is forwarded as onLocalizeEvent. The
 * constructor first sets every language in turn, then forwards the event, then asynchronously
 * loads the saved language, falling back to en-US, along with whether a language was ever saved.
 * Setting CurrentLanguage marks a language as selected and writes it to the database each time.
 */
using I2.Loc;
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Localization service implementation for the I2 Localization asset.
/// </summary>
public class LocalizationI2Provider : ILocalizationService
{
    /// <summary>
    /// Each template's {0} is filled by string.Format in GetTranslation; for example, an ending
    /// with enum value 3 gives "endings/3/hint".
    /// </summary>
    private readonly string HintKey = "endings/{0}/hint";
    private readonly string TitleKey = "endings/{0}/title";
    private readonly string NarrationKey = "endings/{0}/narration";
    private readonly string NextIntroKey = "endings/{0}/nextintro";
    private readonly string CameraZoneKey = "rooms/{0}";
    private readonly string ItemsKey = "items/{0}";

    /// <summary>
    /// This key holds the chosen language code in the database, and HasEntry on it decides
    /// IsLanguageSelected.
    /// </summary>
    private readonly string languageSaveKey = "language";
    private readonly string DefaultLanguageCode = "en-US";
    private readonly string StandardFontKey = "assets/fonts/standardfont";
    private readonly string OutlineFontKey = "assets/fonts/outlinefont";


    private IDataBase dataBase;

    public bool IsLanguageSelected { get; private set; }

    public event Action onLocalizeEvent;

    public string CurrentLanguage
    {
        get
        {
            return LocalizationManager.CurrentLanguageCode;
        }
        set
        {
            LocalizationManager.CurrentLanguageCode = value;
            IsLanguageSelected = true;
            Save(value);
        }
    }

    public LocalizationI2Provider(IDataBase dataBase)
    {
        PreloadLanguages();
        // Subscribers receive every localize event the manager raises.
        LocalizationManager.OnLocalizeEvent += () => { onLocalizeEvent?.Invoke(); };
        this.dataBase = dataBase;
        Load();
    }

    private void PreloadLanguages()
    {
        var languagesCode = LocalizationManager.GetAllLanguagesCode();
        foreach(var code in languagesCode)
        {
            // Sets each language code in turn, which leaves the last code current until Load
            // applies the saved one.
            LocalizationManager.CurrentLanguageCode = code;
        }
    }

    public EndingStrings GetEndingString(EndingTypes ending)
    {
        // Endings are keyed by their numeric enum value, not by name.
        int endingIndex = (int)ending;
        return new EndingStrings()
        {
            hint = GetTranslation(HintKey, endingIndex),
            narration = GetTranslation(NarrationKey, endingIndex),
            nextItroText = GetTranslation(NextIntroKey, endingIndex),
            title = GetTranslation(TitleKey, endingIndex)
        };
    }

    public System.Collections.Generic.List<string> GetLanguageCodes()
    {
        return LocalizationManager.GetAllLanguagesCode();
    }

    public string GetLocalizedCameraZone(string id)
    {
        return GetTranslation(CameraZoneKey, id);
    }

    public string GetLocalizedItem(ItemTypes item)
    {
        // Items are keyed by their lowercased enum name; for example, a value named Sword gives
        // "items/sword".
        return GetTranslation(ItemsKey, item.ToString().ToLower());
    }

    public string GetLocalizedString(string key)
    {
        var result = LocalizationManager.GetTranslation(key);
        // Lets I2 substitute localization parameters into the translated text, replacing the
        // string in place.
        LocalizationManager.ApplyLocalizationParams(ref result);
        return result;
    }

    public string GetLanguageName(string languageCode)
    {
        return LocalizationManager.GetLanguageFromCode(languageCode);
    }

    private void Save(string langCode)
    {
        dataBase.Save(languageSaveKey, langCode);
    }

    private void Load()
    {
        // Both loads finish asynchronously. IsLanguageSelected becomes true only if a saved entry
        // exists, and a missing entry yields the en-US default.
        dataBase.HasEntry(languageSaveKey).Done(hasLanguage => IsLanguageSelected = hasLanguage);
        dataBase.Load(languageSaveKey, DefaultLanguageCode).Done(langCode => LocalizationManager.CurrentLanguageCode = langCode);
    }

    private string GetTranslation(string keyFormat, object id)
    {
        return GetLocalizedString(string.Format(keyFormat, id));
    }

    public TMP_FontAsset GetFont(FontType fontType)
    {
        // Font asset names are themselves translations, so each language can map to its own fonts.
        // Any font type other than Default or Outline falls back to the standard font.
        string standardFont = LocalizationManager.GetTranslation(StandardFontKey);
        string outlineFont = LocalizationManager.GetTranslation(OutlineFontKey);
        switch (fontType)
        {
            case FontType.Default:
                return FontReferences.GetTMPFontByName(standardFont);
            case FontType.Outline:
                return FontReferences.GetTMPFontByName(outlineFont);
        }
        return FontReferences.GetTMPFontByName(standardFont);
    }

    public void Refresh()
    {
        // Passing true forces I2 to re-localize all localized components, even those already
        // showing the current language.
        LocalizationManager.LocalizeAll(true);
    }
}
