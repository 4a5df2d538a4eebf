/*
 * Resolves global localization parameter names. ITEM_TYPICALFOOD is looked up as a localized
 * string, while HERO_NAME, PRINCESS_NAME and VILLAIN_NAME map to keys whose values come from the
 * localization parameters service.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class GlobalLocalizationParameters : RegisterGlobalParameters
{
    private Dictionary<string, LocalizationParameterKeys> paramToKey = new Dictionary<string, LocalizationParameterKeys>();
    private const string heroKey = "hero";
    private const string princessKey = "princess";
    private const string villainKey = "villain";
    private const string typicalFoodKey = "parameters/itemnames/typicalfood";

    private ILocalizationService localizationService;
    private ILocalizationParametersService parametersService;

    bool initialized = false;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// The initialized guard lets GetParameterValue work even if called before Awake, and it sets
    /// up the services and dictionary only once.
    /// </summary>
    void Init()
    {
        if(!initialized)
        {
            localizationService = Atto.Core.Get<ILocalizationService>();
            parametersService = Atto.Core.Get<ILocalizationParametersService>();
            InitDictionary();
            initialized = true;
        }
    }

    void InitDictionary()
    {
        paramToKey["HERO_NAME"] = LocalizationParameterKeys.hero;
        paramToKey["PRINCESS_NAME"] = LocalizationParameterKeys.princess;
        paramToKey["VILLAIN_NAME"] = LocalizationParameterKeys.villain;
    }

    public override string GetParameterValue(string paramName)
    {
        Init();
        switch(paramName)
        {
            case "ITEM_TYPICALFOOD": 
                return localizationService.GetLocalizedString(typicalFoodKey);
            default: return parametersService[TryGetParam(paramName)];
        }
            
    }
    /// <summary>
    /// An unknown name logs an error and yields Undefined, which is then used as the service index;
    /// for example "FOO" becomes parametersService[Undefined].
    /// </summary>
    private LocalizationParameterKeys TryGetParam(string paramName)
    {
        try
        {
            return paramToKey[paramName];
        }
        catch (KeyNotFoundException)
        {
            Atto.Core.Log.Error("Localization parameter {0} not found", paramName);
            return LocalizationParameterKeys.Undefined;
        }
    }
}
