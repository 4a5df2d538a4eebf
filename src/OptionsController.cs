using Atto;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

/// <summary>
/// The options menu. It registers with the options service in Start and shows its content while
/// Visible. Showing it puts each option widget on the current value; a widget's change applies at
/// once; closing it saves the options services and triggers E_OnOptionsClosed.
/// </summary>
public class OptionsController : MonoBehaviour
{
    public AudioMixer AudioMixer;

    [SerializeField]
    private GameObject content;

    public OptionNumberLevelsData MasterLevelData = new OptionNumberLevelsData();
    public OptionNumberLevelsData FXLevelData = new OptionNumberLevelsData();
    public OptionNumberLevelsData MusicLevelData = new OptionNumberLevelsData();

    [Header("Options")]
    [SerializeField] private OptionSelectable resolution;
    [SerializeField] private OptionSelectable fullscreen, vSync, masterVolume, fxVolume, musicVolume, controlType, language, textSpeed, screamers;

    [Header("Unlockable options")]
    [SerializeField] private OptionUnlockable palette;
    [SerializeField] private OptionUnlockable heroSkin;
    /// <summary>
    /// Registered with the resource service in Awake, so the palette options can find them.
    /// </summary>
    [SerializeField] private PaletteObject[] palettes = new PaletteObject[0];
    [SerializeField] private UnlockableOptionTabElement characterCustomizationTab;

    [Header("Streamer")]
    [SerializeField] private OptionSelectable twitchEnabled, twitchOnlySuscribers, twitchPersistentJoin;

    private IOptionsService options;
    private bool visible;
    private bool bound;

    public bool Visible
    {
        get => visible;
        set
        {
            bool closing = visible && !value;
            visible = value;
            if (content != null)
                content.SetActive(value);

            if (value)
                Refresh();
            if (closing)
            {
                options.Save();
                Core.Get<ISlotOptionsService>().Save();
                Core.Get<IMainDatabaseOptionsService>().Save();
                Core.Get<IEventService>().Trigger<E_OnOptionsClosed>();
            }
        }
    }

    private void Awake()
    {
        options = Core.Get<IOptionsService>();
        foreach (var p in palettes)
            Core.Get<IResourceService>().RegisterPallete(p);
        Visible = false;
    }

    private void Start()
    {
        options.RegisterController(this);
    }

    /// <summary>
    /// Rebuilds the palette and skin lists from what is unlocked now; true also applies their first
    /// (default) entry.
    /// </summary>
    public void RefreshUnlockableOptions(bool setDefaults)
    {
        foreach (var unlockable in new[] { palette, heroSkin })
        {
            if (unlockable == null)
                continue;
            unlockable.Refresh();
            if (setDefaults)
                unlockable.SetElement(0);
        }
    }

    public void SetLanguage(string language) => Show(this.language, language);

    public void UnlockAllCharacterCustomization()
    {
        if (characterCustomizationTab != null)
            characterCustomizationTab.Unlock(true);
    }

    public void SetTwitchChannel(string channel) => options.TwitchChannel = channel;

    /// <summary>
    /// Puts every widget on the current value without applying it; the widgets are bound to the
    /// services after the first refresh, so a widget's own start value never overwrites a saved one.
    /// </summary>
    private void Refresh()
    {
        RefreshUnlockableOptions(false);
        Show(resolution, options.ResolutionIndex);
        Show(fullscreen, options.Fullscreen);
        Show(vSync, options.VSync);
        Show(masterVolume, options.GetVolume(AudioGroups.Master));
        Show(fxVolume, options.GetVolume(AudioGroups.FX));
        Show(musicVolume, options.GetVolume(AudioGroups.Music));
        Show(controlType, (int)options.ControlType);
        Show(language, options.Language);
        Show(textSpeed, Core.Get<ISlotOptionsService>().TextSpeedScale);
        Show(screamers, Core.Get<IMainDatabaseOptionsService>().ScreamersAllowed);
        Show(palette, (int)options.Palette);
        Show(heroSkin, (int)Core.Get<IHeroSkinsService>().Current.HeroSkinTypesID);
        Show(twitchEnabled, options.TwitchEnabled);
        Show(twitchOnlySuscribers, options.TwitchOnlySuscribers);
        Show(twitchPersistentJoin, options.TwitchPersistentJoin);
        if (!bound)
            Bind();
    }

    private void Bind()
    {
        bound = true;
        Bind(resolution, e => options.ResolutionIndex = e.intValue);
        Bind(fullscreen, e => options.Fullscreen = e.boolValue);
        Bind(vSync, e => options.VSync = e.boolValue);
        Bind(masterVolume, e => options.SetVolume(AudioGroups.Master, e.intValue));
        Bind(fxVolume, e => options.SetVolume(AudioGroups.FX, e.intValue));
        Bind(musicVolume, e => options.SetVolume(AudioGroups.Music, e.intValue));
        Bind(controlType, e => options.ControlType = (ControlTypes)e.intValue);
        Bind(language, e => options.Language = e.stringValue);
        Bind(textSpeed, e => Core.Get<ISlotOptionsService>().SetTextSpeedScale(e.floatValue, true));
        Bind(screamers, e => Core.Get<IMainDatabaseOptionsService>().SetScreamersAllowed(e.boolValue, true));
        Bind(palette, e =>
        {
            options.Palette = (PaletteTypes)e.intValue;
            if (AmbientManager.instance != null)
                AmbientManager.instance.ApplyLut();
        });
        Bind(heroSkin, e => Core.Get<IHeroSkinsService>().Set((HeroSkinTypes)e.intValue));
        Bind(twitchEnabled, e => options.TwitchEnabled = e.boolValue);
        Bind(twitchOnlySuscribers, e => options.TwitchOnlySuscribers = e.boolValue);
        Bind(twitchPersistentJoin, e => options.TwitchPersistentJoin = e.boolValue);
    }

    private static void Show<T>(OptionSelectable selectable, T value)
    {
        if (selectable != null)
            selectable.SetElement(value, true);
    }

    private static void Bind(OptionSelectable selectable, UnityAction<OptionElement> apply)
    {
        if (selectable != null)
            selectable.onValueChanged.AddListener(apply);
    }
}
