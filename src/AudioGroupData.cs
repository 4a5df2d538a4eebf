/*
 * Maps a volume step to decibels by interpolating in linear amplitude between near-silence and the
 * configured maximum.
 */
using UnityEngine;

public class AudioGroupData
{
    private OptionNumberLevelsData levelData;

    //it's precomputed to avoid unnecessary calculations when the audio changes
    private float precomputedMaxValue;

    public int CurrentLevel { get; set; }

    public OptionNumberLevelsData LevelData
    {
        get { return levelData; }
        set
        {
            levelData = value;
            precomputedMaxValue = Mathf.Pow(10, value.maxValue / 20f);
        }
    }

    public float GetAudioVolume()
    {
        var adjusted = Mathf.InverseLerp(0, levelData.levels - 1, CurrentLevel);
        // Level 0 gives 0.0001, which is -80 dB, and level levels - 1 gives back maxValue dB.
        return Mathf.Log10(Mathf.LerpUnclamped(0.0001f, precomputedMaxValue, adjusted)) * 20;
    }
}
