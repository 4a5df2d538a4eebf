using Atto;
using UnityEngine;

/// <summary>
/// Holds the ambience of the area the hero is in: its music and colour grading, taken from each
/// AmbientArea entered. A chosen palette other than Default grades the picture in place of the area.
/// </summary>
public class AmbientManager : MonoBehaviour
{
    public static AmbientManager instance;

    public AmbientArea CurrentArea { get; private set; }
    public LutInfo Lut { get; private set; } = new LutInfo();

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
        ApplyLut();

        if (area.changeMusic && !musicDisabled && area.MusicName != MusicDirector.CurrentClipName)
            MusicDirector.SwitchMusic(area.Music, area.LoopAt, area.transitionTime);
    }

    /// <summary>
    /// Gives the main camera's colour effect the chosen palette's LUT, or the area's while the palette
    /// is Default.
    /// </summary>
    public void ApplyLut()
    {
        var palette = Core.Get<IOptionsService>().Palette;
        var lut = palette == PaletteTypes.Default ? Lut : Core.Get<IResourceService>().GetLut(palette);
        Camera.main.GetComponent<AmplifyColorEffect>().LutTexture = lut.LutTexture;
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
