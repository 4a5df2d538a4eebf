/// <summary>
/// Holds one localization parameter's raw value together with its cached display text. SetParameter
/// stores the value and treats it as the default when it is empty or equals the localized
/// "parameters/characternames/" name for defaultParameterKey. RefreshParameter then rebuilds
/// fullParameter from the localized default name or the raw value. When a prefix key is set, that
/// text is formatted into the localized prefix, which comes from prefixKeyPath filled with the
/// prefix key. For example, with path "p/{0}" and prefix "x", the localized "p/x" is formatted with
/// the name. fullParameter is cached, so it needs RefreshParameter after a language change. The
/// localization service is fetched lazily and shared by all instances.
/// </summary>
public class LocalizationParameterData
{
    private static ILocalizationService localization;
    private const string parametersKeyPrefix = "parameters/";

    private bool isUsingDefault = false;
    private string prefixKey;
    private string defaultParameterKey;
    private string parameter;
    private string prefixKeyPath;
    private string fullParameter;

    private static ILocalizationService Localization
    {
        get
        {
            if (localization == null)
                localization = Atto.Core.Get<ILocalizationService>();
            return localization;
        }
    }

    public LocalizationParameterData(string parameter, string defaultParameterKey, string prefixKeyPath)
    {
        this.defaultParameterKey = defaultParameterKey;
        this.prefixKeyPath = prefixKeyPath;
        SetParameter(parameter);
    }

    public string GetParameter() => parameter;

    public void SetParameterByKey(string key) => SetParameter(GetLocalizedPrefix(key));

    public void SetParameter(string parameter)
    {
        this.parameter = parameter;
        isUsingDefault = string.IsNullOrEmpty(parameter) || GetLocalizedDefaultName() == parameter;
        RefreshParameter();
    }

    public string GetFullParameter() => fullParameter;

    public void SetPrefix(string prefixKey)
    {
        this.prefixKey = prefixKey;
        RefreshParameter();
    }

    public void RefreshParameter()
    {
        string finalParameter = GetFinalParameter();
        if (string.IsNullOrEmpty(prefixKey))
        {
            fullParameter = finalParameter;
            return;
        }
        fullParameter = string.Format(GetCurrentPrefixLocalized(), finalParameter);
    }

    private string GetFinalParameter()
    {
        if (isUsingDefault)
        {
            isUsingDefault = true;
            return GetLocalizedDefaultName();
        }
        else
        {
            isUsingDefault = false;
            return parameter;
        }
    }

    private string GetLocalizedDefaultName() => Localization.GetLocalizedString(parametersKeyPrefix + "characternames/" + defaultParameterKey);

    private string GetCurrentPrefixLocalized() => GetLocalizedPrefix(prefixKey);

    private string GetLocalizedPrefix(string key) => Localization.GetLocalizedString(string.Format(prefixKeyPath, key));
}
