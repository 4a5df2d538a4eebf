using System;
using I2.Loc;
using UnityEngine.Events;

/// <summary>
/// One line of the narration footer: a localized term shown between a prefix and a suffix, and
/// what choosing it does.
/// </summary>
[Serializable]
public class NarrationInteractionData
{
    public string prefix;
    public string suffix;
    public LocalizedString textKey;
    public UnityEvent onChosen;
}
