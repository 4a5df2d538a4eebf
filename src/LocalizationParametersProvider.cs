/*
 * Keeps one LocalizationParameterData for each LocalizationParameterKeys value and stores them in
 * the current save slot. Values are saved under the key's name, and prefixes under the name plus
 * "_prefixKey". Reload rebuilds every entry at construction and on each slot change. Localize
 * events recompute every full parameter and then raise onParametersChanged. The public setters
 * update the data, save it and call localization.Refresh so localized text is redrawn.
 */
using System.Collections.Generic;
using System;

public class LocalizationParametersProvider : ILocalizationParametersService
{
    private readonly Dictionary<LocalizationParameterKeys, LocalizationParameterData> parameters = new Dictionary<LocalizationParameterKeys, LocalizationParameterData>();
    private ISaveSlotService saveSlotService;
    private ILocalizationService localization;

    private static readonly string heroPrefixKeysPath = "parameters/lonkrenames/{0}";
    private static readonly string princessPrefixKeysPath = "";
    private static readonly string villainPrefixKeysPath = "";
    private static readonly string prefixKeySave = "_prefixKey";

    public string Prefix { get; set; }

    /// <summary>
    /// Reading returns the composed text, with the prefix and default name applied. Both reading
    /// and writing throw ArgumentException for a key that has no entry yet.
    /// </summary>
    public string this[LocalizationParameterKeys parameter]
    {
        get
        {
            if (parameters.ContainsKey(parameter))
                return parameters[parameter].GetFullParameter();

            throw new ArgumentException(parameter + " key not registered");
        }
        set
        {
            if (parameters.ContainsKey(parameter))
            {
                parameters[parameter].SetParameter(value);
                // Setting a value through the indexer also clears the parameter's prefix, inside
                // AfterParameterChange.
                AfterParameterChange(parameter, value);
            }
            else
                throw new ArgumentException(parameter + " key not registered");
        }
    }

    public LocalizationParametersProvider(ISaveSlotService saveSlotService, ILocalizationService localization)
    {
        this.localization = localization;
        this.saveSlotService = saveSlotService;
        saveSlotService.onSlotChange += Reload;
        // Wrapped in a lambda because RefreshParameters is private and takes no arguments.
        localization.onLocalizeEvent += () => RefreshParameters();
        Reload();
    }

    private void AfterParameterChange(LocalizationParameterKeys parameter, string value)
    {
        // Clearing the prefix saves an empty prefix and refreshes, and then the value is saved and
        // refreshed again, so every value change drops the prefix.
        RemovePrefix(parameter);
        SaveParameter(parameter, value);
        Refresh();
    }

    private void RefreshParameters()
    {
        foreach (var parameter in parameters.Values)
        {
            parameter.RefreshParameter();
        }
        onParametersChanged?.Invoke();
    }

    private void Refresh()
    {
        localization.Refresh();
    }

    private void Reload()
    {
        foreach (var enumKey in Enum.GetValues(typeof(LocalizationParameterKeys)))
        {
            var key = (LocalizationParameterKeys)enumKey;
            // Only the first Reload gives Undefined the "PARAM ERROR" value; on later reloads the
            // entry already exists, so Undefined is loaded from the slot like the others.
            if (key == LocalizationParameterKeys.Undefined && !parameters.ContainsKey(LocalizationParameterKeys.Undefined))
            {
                InsertParameter(key, "PARAM ERROR");
                continue;
            }
            // A missing entry loads as "". Every callback replaces the data object and then loads
            // its prefix.
            saveSlotService.Load(saveSlotService.CurrentSlot, key.ToString(), "").Done(value =>
            {
                InsertParameter(key, value);
                LoadPrefix(key);
            });
        }
        // Runs once after all loads have been requested, whether or not their callbacks have run
        // yet.
        Refresh();
    }

    private void LoadPrefix(LocalizationParameterKeys parameter)
    {
        saveSlotService.Load(saveSlotService.CurrentSlot, parameter.ToString() + prefixKeySave, "").Done(key =>
        {
            // The entry exists here because InsertParameter ran just before this in the same load
            // callback.
            parameters[parameter].SetPrefix(key);
        });
    }

    /// <summary>
    /// The enum name is used as the default key, so hero's default name comes from
    /// "parameters/characternames/hero".
    /// </summary>
    private void InsertParameter(LocalizationParameterKeys enumKey, string value) => parameters[enumKey] = new LocalizationParameterData(value, enumKey.ToString(), GetPrefixKeyPath(enumKey));

    private string GetPrefixKeyPath(LocalizationParameterKeys enumKey)
    {
        switch (enumKey)
        {
            // Only the hero has a prefix path that formats a key: "parameters/lonkrenames/{0}".
            case LocalizationParameterKeys.hero:
                return heroPrefixKeysPath;
            case LocalizationParameterKeys.princess:
                return princessPrefixKeysPath;
            case LocalizationParameterKeys.villain:
                return villainPrefixKeysPath;
        }
        return "";
    }

    public void SetParameterByString(LocalizationParameterKeys parameter, string newValue)
    {
        var parameterData = parameters[parameter];
        parameterData.SetParameter(newValue);
        // Saves the value as the data object stored it, and clears the prefix as the indexer does.
        AfterParameterChange(parameter, parameterData.GetParameter());
    }

    /// <summary>
    /// Unlike SetParameterByString, this keeps the current prefix. The stored value is the
    /// localized prefix text for the key; for the hero with key "k", that is the translation of
    /// "parameters/lonkrenames/k".
    /// </summary>
    public void SetParameterByKey(LocalizationParameterKeys parameter, string key)
    {
        LocalizationParameterData parameterData = parameters[parameter];

        parameterData.SetParameterByKey(key);

        SaveParameter(parameter, parameterData.GetParameter());

        Refresh();
    }

    public void SetPrefixKey(LocalizationParameterKeys parameter, string key)
    {
        parameters[parameter].SetPrefix(key);
        SavePrefix(parameter, key);
        Refresh();
    }

    /// <summary>
    /// With an empty prefix key, RefreshParameter uses the bare parameter as the full text.
    /// </summary>
    public void RemovePrefix(LocalizationParameterKeys parameter) => SetPrefixKey(parameter, "");

    private void SaveParameter(LocalizationParameterKeys parameter, string value)
    {
        saveSlotService.Save(saveSlotService.CurrentSlot, parameter.ToString(), value);
    }

    private void SavePrefix(LocalizationParameterKeys parameter, string key)
    {
        saveSlotService.Save(saveSlotService.CurrentSlot, parameter.ToString() + prefixKeySave, key);
    }


    /// <summary>
    /// Raised only from RefreshParameters, after every full parameter has been recomputed.
    /// </summary>
    public event System.Action onParametersChanged;
}
