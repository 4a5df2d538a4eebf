/*
 * Owns the game options. It loads an OptionData entry from a binary file on the save path, applies
 * display settings to Unity's Screen and QualitySettings, and drives AudioMixer volumes once an
 * OptionsController registers. The resolution list is built from the main display before loading,
 * so the stored resolution index can be checked against it. Display setters act only on a real
 * change. Every option lives in the data object that Save writes out whole, except Palette and
 * Language, which are held elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;
using UnityEngine.Audio;

public class OptionsProvider : IOptionsService
{
    private static readonly string fileName = "options.sav";
    private static readonly string entryName = "options";

    private OptionsController controller;

    /// <summary>
    /// Filled only by RegisterController, so SetVolume and GetVolume throw KeyNotFoundException if
    /// called before a controller has registered.
    /// </summary>
    private Dictionary<AudioGroups, AudioGroupData> audioLevels = new Dictionary<AudioGroups, AudioGroupData>();
    private OptionData data;
    
    private AudioMixer audioMixer;
    
    private IDataBase dataBase;
    private ILocalizationService localization;
    
    private bool changedInOptions;

    public bool HasController => controller != null;

    public bool IsMenuDisplayed => HasController && controller.Visible;

    public bool Fullscreen
    {
        get => data.fullscreen;
        set
        {
            // Screen is touched only on a real change, so assigning the current value does
            // nothing.
            if (data.fullscreen != value)
            {
                data.fullscreen = value;
                Screen.fullScreen = value;
                Screen.fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
            }
        }
    }

    public bool TwitchEnabled
    {
        get => data.twitchEnabled;
        set => data.twitchEnabled = value;
    }

    public string TwitchChannel
    {
        get => data.twitchChannel;
        set => data.twitchChannel = value;
    }

    public bool TwitchOnlySuscribers
    {
        get => data.twitchSuscribersOnly;
        set => data.twitchSuscribersOnly = value;
    }

    public bool TwitchPersistentJoin
    {
        get => data.twitchPersistentJoin;
        set => data.twitchPersistentJoin = value;
    }

    public bool VSync
    {
        get => data.vSync;
        set
        {
            if (data.vSync != value)
            {
                data.vSync = value;
                QualitySettings.vSyncCount = Convert.ToInt32(value);
                // vSyncCount becomes 1 or 0. Without vsync the frame rate is capped at 60, and
                // with vsync -1 leaves the platform default.
                Application.targetFrameRate = value ? -1 : 60;
            }
        }
    }

    public int ResolutionIndex
    {
        get => data.resolutionIndex;
        set
        {
            if (data.resolutionIndex != value)
            {
                data.resolutionIndex = value;
                // SetResolution passes the current Fullscreen value, which is why CreateData
                // applies Fullscreen before the resolution.
                SetResolution(value);
            }
        }
    }

    public ControlTypes ControlType
    {
        get => data.controlType;
        set => data.controlType = value;
    }

    public Resolution[] CompatibleResolutions { get; private set; }

    /// <summary>
    /// Throws if ResolutionIndex is outside CompatibleResolutions.
    /// </summary>
    public Resolution CurrentResolution => CompatibleResolutions[ResolutionIndex];

    public PaletteTypes Palette { get; set; }

    public string Language
    {
        get => localization.CurrentLanguage;
        set => localization.CurrentLanguage = value;
    }

    public OptionsProvider()
    {
        dataBase = new BinaryFileDatabase(Bootstrap.GenerateSavePath(fileName));
        localization = Atto.Core.Get<ILocalizationService>();
        localization.onLocalizeEvent += ChangeLanguageInMenu;
        // AddResolutions has to run before LoadData, because SetInitialResolution checks the
        // loaded index against CompatibleResolutions.
        AddResolutions();
        LoadData();
    }

    /// <summary>
    /// Runs on every localization event to keep the menu's language in step.
    /// </summary>
    private void ChangeLanguageInMenu()
    {
        if (HasController)
            controller.SetLanguage(Language);
    }

    /// <summary>
    /// Builds 16:9 sizes in steps of 128x72, from the third step up to the widest size the display
    /// supports, each at 30, 50 and 60 Hz. On a 1920x1080 display the top step is 1920 / 128 = 15.
    /// Steps 3 to 15 then give 384x216 up to 1920x1080: 13 sizes and 39 entries, ordered by size
    /// and then by refresh rate.
    /// </summary>
    private void AddResolutions()
    {
        var aspectRatio = new Vector2Int(16, 9);
        var maxResolution = GetMaxSupportedResolution(aspectRatio);

        var refreshRates = new[] { 30, 50, 60 };
        var aspectRatioMultiplier = 8; //I take into account the resolution in the options is not multiple of 16.
        var minMultiplier = 3; //quite bad resolutions start at the third multiplier. 
        var maxMultiplier = maxResolution.x / (aspectRatio.x * aspectRatioMultiplier);
        var resolutions = new List<Resolution>();
        var resolution = new Vector2Int();

        for (var i = minMultiplier; i <= maxMultiplier; i++)
        {
            resolution.x = aspectRatio.x * aspectRatioMultiplier * i;
            resolution.y = aspectRatio.y * aspectRatioMultiplier * i;

            for (var j = 0; j < refreshRates.Length; j++)
            {
                resolutions.Add(new Resolution
                {
                    width = resolution.x,
                    height = resolution.y,
                    refreshRate = refreshRates[j]
                });
            }
        }

        CompatibleResolutions = resolutions.ToArray();
    }

    private Vector2Int GetMaxSupportedResolution(Vector2Int aspectRatio)
    {
        //From the monitor resolution, you must extract which is the biggest supported resolution with an aspect ratio of 16:9.
        var monitorResolution = new Vector2Int(Display.main.systemWidth, Display.main.systemHeight);
        float monitorAspectRatio = monitorResolution.x / monitorResolution.y;
        float configuredAspectRatio = aspectRatio.x / aspectRatio.y;

        //So if the monitor resolution has the same aspect ratio, I can return the monitor resolution.
        if (monitorAspectRatio == configuredAspectRatio)
            return monitorResolution;

        //If monitor x surpass maximum configured aspect ratio I get max x value
        if (monitorAspectRatio > 0)
            return new Vector2Int(aspectRatio.x * monitorResolution.y / aspectRatio.y, monitorResolution.y);

        //else in any other case if monitor y surpass maximun configured aspect ratio I limit the height
        return new Vector2Int(monitorResolution.x, aspectRatio.y * monitorResolution.x / aspectRatio.x);
    }

    private void LoadData()
    {
        data = new OptionData();
        // The fresh OptionData is passed as the default, and CreateData copies the loaded values
        // field by field through the property setters.
        dataBase.Load(entryName, data)
            .Done(options => { CreateData(options); });
    }

    private void CreateData(OptionData options)
    {
        Fullscreen = options.fullscreen;
        VSync = options.vSync;

        SetInitialResolution(options);

        // Volume levels go only into data here; the mixer receives them when a controller
        // registers and RefreshAudioLevels runs.
        data.SetAudioData(AudioGroups.Master, options.generalVolumeLevel);
        data.SetAudioData(AudioGroups.FX, options.FXVolumeLevel);
        data.SetAudioData(AudioGroups.Music, options.musicVolumeLevel);
        data.SetTwitchData(options.twitchEnabled, options.twitchChannel, options.twitchSuscribersOnly, options.twitchPersistentJoin);

        ControlType = options.controlType;
    }

    /// <summary>
    /// With the 39 entries of a 1920x1080 display, the default is ceil(38 * 0.8) = 31, which is
    /// step 13: 1664x936 at 50 Hz.
    /// </summary>
    private void SetInitialResolution(OptionData options)
    {
        //Two cases: the int has its default value (the first time the options are created), 
        //or has been loaded from database.
        // An index saved on a display with more resolutions than this one also takes the default.
        if (options.resolutionIndex == -1 || options.resolutionIndex >= CompatibleResolutions.Length)
        {
            /*80% of index is a good resolution*/
            ResolutionIndex = Mathf.CeilToInt((CompatibleResolutions.Length - 1) * 0.8f);
        }
        else
            ResolutionIndex = options.resolutionIndex;
    }

    /// <summary>
    /// Builds each group's level data from the controller, then pushes the stored levels to the
    /// mixer right away.
    /// </summary>
    public void RegisterController(OptionsController controller)
    {
        this.controller = controller;
        audioMixer = controller.AudioMixer;
        audioLevels[AudioGroups.Master] = new AudioGroupData { LevelData = controller.MasterLevelData };
        audioLevels[AudioGroups.FX] = new AudioGroupData { LevelData = controller.FXLevelData };
        audioLevels[AudioGroups.Music] = new AudioGroupData { LevelData = controller.MusicLevelData };
        RefreshAudioLevels();
    }

    /// <summary>
    /// Does nothing without a registered controller.
    /// </summary>
    public void RefreshUnlockables(bool setDefaults = false) => controller?.RefreshUnlockableOptions(setDefaults);

    public void SetVolume(AudioGroups audioGroup, int value)
    {
        // The level is kept both in the group entry, which GetVolume reads, and in data, which
        // Save writes.
        audioLevels[audioGroup].CurrentLevel = value;
        data.SetAudioData(audioGroup, value);
        // The exposed mixer parameter is named after the enum value, for example "Master".
        if (HasController)
            audioMixer.SetFloat(audioGroup.ToString(), audioLevels[audioGroup].GetAudioVolume());
    }

    public int GetVolume(AudioGroups audioGroup)
    {
        return audioLevels[audioGroup].CurrentLevel;
    }

    public void DisplayOptions()
    {
        if (HasController)
            controller.Visible = true;
    }

    public void HideOptions()
    {
        if (HasController)
            controller.Visible = false;
    }

    /// <summary>
    /// Writes the whole options entry at once, Twitch and control settings included.
    /// </summary>
    public void Save() => dataBase.Save(entryName, data);

    private void RefreshAudioLevels()
    {
        // Called from RegisterController, so audioLevels is already filled when SetVolume indexes
        // it.
        SetVolume(AudioGroups.Master, data.generalVolumeLevel);
        SetVolume(AudioGroups.FX, data.FXVolumeLevel);
        SetVolume(AudioGroups.Music, data.musicVolumeLevel);
    }

    private void SetResolution(int index)
    {
        var resolution = CompatibleResolutions[index];
        Screen.SetResolution(resolution.width, resolution.height, Fullscreen, resolution.refreshRate);
    }

    public void UnlockAllCharacterCustomization() => controller?.UnlockAllCharacterCustomization();
}
