using Atto;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

/// <summary>
/// The options menu. It registers with the options service in Start and shows its content while
/// Visible. Closing it saves the options and triggers E_OnOptionsClosed. The option widgets are
/// wired in the scene to the events below.
/// </summary>
public class OptionsController : MonoBehaviour
{
    public AudioMixer AudioMixer;

    [SerializeField]
    private GameObject content;

    public OptionNumberLevelsData MasterLevelData = new OptionNumberLevelsData();
    public OptionNumberLevelsData FXLevelData = new OptionNumberLevelsData();
    public OptionNumberLevelsData MusicLevelData = new OptionNumberLevelsData();

    /// <summary>
    /// Raised to rebuild the unlockable options; true also puts their values back to the defaults.
    /// </summary>
    public UnityEvent<bool> onRefreshUnlockables = new UnityEvent<bool>();
    /// <summary>
    /// Raised with the current language code when the language changes.
    /// </summary>
    public UnityEvent<string> onLanguageChanged = new UnityEvent<string>();
    public UnityEvent onUnlockAllCharacterCustomization = new UnityEvent();

    private bool visible;

    public bool Visible
    {
        get => visible;
        set
        {
            bool closing = visible && !value;
            visible = value;
            if (content != null)
                content.SetActive(value);

            if (closing)
            {
                Core.Get<IOptionsService>().Save();
                Core.Get<IEventService>().Trigger<E_OnOptionsClosed>();
            }
        }
    }

    private void Awake()
    {
        Visible = false;
    }

    private void Start()
    {
        Core.Get<IOptionsService>().RegisterController(this);
    }

    public void RefreshUnlockableOptions(bool setDefaults) => onRefreshUnlockables.Invoke(setDefaults);

    public void SetLanguage(string language) => onLanguageChanged.Invoke(language);

    public void UnlockAllCharacterCustomization() => onUnlockAllCharacterCustomization.Invoke();
}
