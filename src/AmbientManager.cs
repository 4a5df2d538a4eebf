using UnityEngine;

/// <summary>
/// Holds the ambience of the area the hero is in: its music, colour grading and bloom, taken from
/// each AmbientArea entered.
/// </summary>
public class AmbientManager : MonoBehaviour
{
    public static AmbientManager instance;

    public AmbientArea CurrentArea { get; private set; }
    public LutInfo Lut { get; private set; } = new LutInfo();
    public float BloomIntensity { get; private set; }
    public float BloomThreshold { get; private set; }

    bool musicDisabled;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The music changes only when the area wants it, it differs from the one playing and the
    /// ambient music was not disabled.
    /// </summary>
    public void ChangeAmbient(AmbientArea area)
    {
        CurrentArea = area;
        Lut = area.lutInfo ?? new LutInfo();
        BloomIntensity = area.bloomIntensity;
        BloomThreshold = area.bloomThreeshold;

        if (area.changeMusic && !musicDisabled && area.MusicName != MusicDirector.CurrentClipName)
            MusicDirector.SwitchMusic(area.Music, area.LoopAt, area.transitionTime);
    }

    /// <summary>
    /// Stops the music for good: later areas keep it silent.
    /// </summary>
    public void DisableAmbientMusic()
    {
        musicDisabled = true;
        MusicDirector.StopMusic();
    }
}
