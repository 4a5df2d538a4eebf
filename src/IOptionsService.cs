/*
 * Game-wide options contract covering display, Twitch, control type, palette, language and
 * per-group volume settings, along with showing or hiding the options menu, registering an
 * OptionsController, refreshing unlockables (optionally to their defaults) and saving.
 */
using UnityEngine;

/// <summary>
/// IResourceService maps each palette to a LUT and maps milestones to palettes, so both depend on
/// these values.
/// </summary>
public enum PaletteTypes
{
    Default,
    GreenBoy,
    Spectre,
    Outline,
    Pala8,
    Upwell
}

public interface IOptionsService
{
    bool HasController { get; }
    bool IsMenuDisplayed { get; }

    int ResolutionIndex { get; set; }
    bool Fullscreen { get; set; }
    bool VSync { get; set; }
    bool TwitchEnabled { get; set; }
    string TwitchChannel { get; set; }
    bool TwitchOnlySuscribers { get; set; }
    bool TwitchPersistentJoin { get; set; }
    ControlTypes ControlType { get; set; }
    PaletteTypes Palette { get; set; }

    Resolution[] CompatibleResolutions { get; }
    void UnlockAllCharacterCustomization();
    Resolution CurrentResolution { get; }
    string Language { get; set; }
    void SetVolume(AudioGroups audioGroup, int value);
    int GetVolume(AudioGroups audioGroup);
    void RegisterController(OptionsController controller);
    void RefreshUnlockables(bool setDefault = false);
    void DisplayOptions();
    void HideOptions();
    void Save();
}
