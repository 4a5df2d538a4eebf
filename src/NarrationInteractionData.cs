using System;
using I2.Loc;

/// <summary>
/// One line of the narration footer: a localized term shown between a prefix and a suffix.
/// </summary>
[Serializable]
public class NarrationInteractionData
{
    public string prefix;
    public string suffix;
    public LocalizedString textKey;
}
