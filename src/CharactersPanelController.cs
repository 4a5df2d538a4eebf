/*
 * Shows and hides the hero selection panel with scale and fade tweens. It fills the slot list from
 * the skin service's available skins and applies the chosen skin. On the first Display it builds
 * the CharacterList, hands it to the list UI and subscribes to selection. The skins are then
 * loaded asynchronously; each load clears the list and re-adds every skin before selecting the
 * current one. Closing the hero creator app refreshes the service and reloads the list.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using TMPro;

public class CharactersPanelController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI heroTitle = default;
    [SerializeField] private CharacterListUIController characterListUI = default;
    [SerializeField] private Button heroCreatorButton = default;
    [SerializeField] private Transform panelTransform = default;
    [SerializeField] private Transform heroListTransform = default;
    [SerializeField] private HeroSlot heroSlotPrefab = default;
    [SerializeField] private CanvasGroup backgroundGroup = default;

    public event Action onHide;

    private CharacterList characterList;

    private bool initialized = false;

    private IHeroSkinsService skins;
    private AppLauncher heroCreator;

    public bool Visible => gameObject.activeSelf;

    /// <summary>
    /// The hero creator hooks are attached here, so the button works even before the first Display.
    /// </summary>
    private void Awake()
    {
        skins = Atto.Core.Get<IHeroSkinsService>();
        heroCreator = GetComponent<AppLauncher>();

        AddHeroCreatorListener();
    }

    [Button]
    public void Display()
    {
        Initialize();
        PrepareUI();
        LoadSkinCharacters();
        characterListUI.Select();
    }

    [Button]
    public void Hide()
    {
        HideUI();
        // Listeners are notified at once, while the hide tween is still running.
        onHide?.Invoke();
    }

    private void PrepareUI()
    {
        // Starting from zero scale makes the OutBack tween grow the panel in from nothing with a
        // slight overshoot. It runs over the same 0.35 s as the background fade.
        panelTransform.localScale = Vector3.zero;
        backgroundGroup.gameObject.SetActive(true);
        backgroundGroup.interactable = true;
        backgroundGroup.blocksRaycasts = true;
        backgroundGroup.DOFade(1, .35f);
        panelTransform.DOScale(1, .35f).SetEase(Ease.OutBack);
    }

    private void Initialize()
    {
        // The guard keeps repeated Display calls from creating a second list or adding the
        // selection handler twice.
        if (!initialized)
        {
            characterList = new CharacterList(heroSlotPrefab, heroListTransform);
            characterListUI.Setup(characterList);
            SubscribeEvents();
            initialized = true;
        }
    }

    private void HideUI()
    {
        // The tween runs from full scale, and the background object is deactivated only once the
        // shrink completes. Input is blocked immediately.
        panelTransform.localScale = Vector3.one;
        backgroundGroup.interactable = false;
        backgroundGroup.blocksRaycasts = false;
        backgroundGroup.DOFade(0, .35f);
        panelTransform.DOScale(0, .35f).SetEase(Ease.InBack).OnComplete(() => backgroundGroup.gameObject.SetActive(false));
    }

    private void LoadSkinCharacters()
    {
        skins.AllAvailable.Then(availableSkins =>
        {
            // The list is cleared inside the callback, so the old slots stay visible until the new
            // skin array arrives.
            characterList.Clear();
            ListSkins(availableSkins);
            characterListUI.SelectSlot(skins.Current, false);
        });
    }

    private void ListSkins(SkinDataInfo[] availableSkins)
    {
        foreach (SkinDataInfo skinInfo in availableSkins)
        {
            characterList.Add(skinInfo);
        }
    }

    private void SubscribeEvents()
    {
        characterListUI.onSelect += OnHeroSelected;
    }

    private void OnHeroSelected(SkinDataInfo data)
    {
        // Selecting a hero both updates the title and makes it the current skin in the service.
        heroTitle.text = data.Name;
        skins.Set(data);
    }

    private void AddHeroCreatorListener()
    {
        heroCreator.OnAppClosed += OnEditorClosed;
        heroCreatorButton.onClick.AddListener(RunHeroCreator);
    }

    private void RunHeroCreator()
    {
        heroCreator.Run();
    }

    private void OnEditorClosed()
    {
        skins.Refresh().Then(LoadSkinCharacters);
    }
}
