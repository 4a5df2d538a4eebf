using UnityEngine;

/// <summary>
/// Intro texts for a run that follows an ending whose own intro was already read.
/// </summary>
public static class InitialTextDefaults
{
    private const string TextKeyFormat = "narrations/initialtexts/{0}";
    private const int TextCount = 3;

    public static string GetRandomText()
    {
        return Atto.Core.Get<ILocalizationService>().GetLocalizedString(string.Format(TextKeyFormat, Random.Range(1, TextCount + 1)));
    }
}
