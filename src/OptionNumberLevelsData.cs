using System;

/// <summary>
/// A volume option's scale: levels steps (0..levels-1), the top one at maxValue dB.
/// </summary>
[Serializable]
public class OptionNumberLevelsData
{
    public float maxValue = 0f;
    public int levels = 11;
}
