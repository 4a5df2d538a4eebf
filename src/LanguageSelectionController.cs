/*
 * The first-screen language picker. Awake creates one FlagCellController per language code and
 * then hides the panel until Activate shows it. Each cell calls SetLanguage, which changes the
 * current language immediately. The OK button fades the panel out, deactivates it and asks
 * InitialScreenDirector to show the next queued panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectionController : MonoBehaviour, IFirstScreenQueuablePanel
{
    public ILocalizationService Localization { get; set; }

    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private Transform languagesParent;
    [SerializeField] private FlagCellController flagCell;
    [SerializeField] private Button okButton;
    [SerializeField] private float fadeTime = 0.8f;
    
    private void Awake()
    {
        Localization = Atto.Core.Get<ILocalizationService>();

        // The OK button is selected before the object is deactivated at the end of Awake.
        okButton.Select();
        CreateLanguageOptions();
        SubscribeEvents();

        gameObject.SetActive(false);
    }

    private void SubscribeEvents()
    {
        okButton.onClick.AddListener(() =>
        {
            FadeOutLanguages();
        });
    }

    private void FadeOutLanguages()
    {
        // Input is blocked for the whole fade, so OK cannot start a second fade.
        canvasGroup.interactable = false;

        canvasGroup.DOFade(0f, fadeTime).OnComplete(() =>
        {
            gameObject.SetActive(false);

            InitialScreenDirector.TryShowNextPanel();
        });
    }

    private void CreateLanguageOptions()
    {
        var languages = Localization.GetLanguageCodes();

        foreach (var lang in languages)
        {
            // Creates one cell per code, in the order the localization service returns them.
            Instantiate(flagCell, languagesParent).Setup(this,lang);
        }
    }

    public void SetLanguage(string langCode)
    {
        Localization.CurrentLanguage = langCode;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }
}
