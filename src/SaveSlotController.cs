/*
 * Shows one save slot and acts on it. A click makes the slot current, reloads progression, starts
 * time attack for an empty slot and tells the TitleDirector. Holding Delete while this slot's
 * button is selected deletes the slot after ten unscaled seconds, shaking the first child harder
 * as the hold goes on. Empty slots show a localized label chosen by asking the save service
 * whether the slot can save, and the label updates when the language changes.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Atto;
using DG.Tweening;

/// <summary>
/// Controller for a single save slot. Receives information of the hero and allows to continue the game
/// </summary>
public class SaveSlotController : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI slotNumberText;

    [SerializeField]
    TextMeshProUGUI progressText;

    [SerializeField]
    TextMeshProUGUI dateText;

    [SerializeField]
    Button button;

    [SerializeField]
    int maxCharactersName = 10;

    [SerializeField]
    LocalizedString newGameLabel;

    [SerializeField]
    LocalizedString noSaveLabel;

    [SerializeField]
    bool isSaveableSlot = true;

    ISaveSlotService saveService;
    IProgressionService progression;
    int slotNumber;
    FTUXComponent FTUX;
    bool isEmpty;
    /// <summary>
    /// Seconds that Delete has been held, kept between 0 and timeToDelete.
    /// </summary>
    float deleteTimer;

    const float timeToDelete = 10f;
    /// <summary>
    /// Blocks Update and a second delete until the pop-in tween ends.
    /// </summary>
    bool deleting;

    void Awake()
    {
        saveService = Core.Get<ISaveSlotService>();

        progression = Atto.Core.Get<IProgressionService>();

        FTUX = GetComponent<FTUXComponent>();

        button.onClick.AddListener(OnClick);
    }

    private void Update()
    {
        if (!deleting)
        {
            if (Input.GetKey(KeyCode.Delete))
            {
                if (EventSystem.current.currentSelectedGameObject == button.gameObject)
                {
                    deleteTimer += Time.unscaledDeltaTime;
                }
            }
            else
            {
                // Releasing Delete drains the timer: holding 4 s and then releasing for 2 s leaves
                // 2 s. While Delete is held with another object selected, the timer stays still.
                deleteTimer -= Time.unscaledDeltaTime;
            }

            deleteTimer = Mathf.Clamp(deleteTimer, 0, timeToDelete);

            if (deleteTimer >= timeToDelete)
            {
                deleteTimer = 0;
                DeleteSlot(slotNumber);
            }

            // The shake radius grows with the timer, up to 20 units at 10 s, and is zero at rest.
            transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = Random.insideUnitCircle * deleteTimer * 2;
        }
    }

    void DeleteSlot(int slotNumber)
    {
        if (!deleting)
        {
            deleting = true;
            saveService.RemoveSlot(slotNumber);
            Setup(slotNumber, new ProgressionData() { empty = true });

            // The slot pops in from scale zero over one second as it is shown empty.
            transform.localScale = Vector3.zero;
            transform.DOScale(1.0f, 1f)
                .SetEase(Ease.OutBack)
                .OnComplete( () =>
                {
                    deleting = false;
                });
        }
    }

    public void Setup(int slotNumber, ProgressionData data)
    {
        this.slotNumber = slotNumber;
        
        PutDataInSlot(data);
    }

    private void PutDataInSlot(ProgressionData data)
    {
        // Reset on each setup so the size doubles only once; a progress of 0 gives 80.
        dateText.fontSize = 40F;
        if (data.progressionProportion == 0)
            dateText.fontSize = dateText.fontSize * 2f;

        // For a slot that cannot save, only the font size changes here.
        if (isSaveableSlot)
        {
            if (data.empty)
            {
                progressText.text = "";
                isEmpty = data.empty;
                slotNumberText.gameObject.SetActive(false);
                
                RefreshEmptySlotTag(slotNumber);
                // Subscribed once however often an empty slot is set up, and removed in OnDestroy.
                Core.Get<ILocalizationService>().onLocalizeEvent -= OnLocalize;
                Core.Get<ILocalizationService>().onLocalizeEvent += OnLocalize;
                // Empty slots are tinted grey and partly transparent.
                button.image.color = new UnityEngine.Color32(200, 200, 200, 200);
            }
            else
            {
                slotNumberText.text = string.Format("#{0}: {1}", GetDisplaySlotNumber(), GetHeroName(data.heroName));
                // P0 turns 0.456 into 46 percent, with the spacing and sign taken from the current
                // culture.
                progressText.text = string.Format("{0:P0}", data.progressionProportion);
                dateText.text = data.time;
            }
        }
    }

    /// <summary>
    /// Names shorter than maxCharactersName stay whole; with the default of 10, a name of exactly
    /// 10 characters is shown as those 10 characters plus "...".
    /// </summary>
    string GetHeroName(string heroName)
    {
        if (heroName.Length < maxCharactersName)
        {
            return heroName;
        }

        return heroName.Substring(0, maxCharactersName) + "...";
    }

    void OnLocalize()
    {
        RefreshEmptySlotTag(slotNumber);
    }

    void OnDestroy()
    {
        Core.Get<ILocalizationService>().onLocalizeEvent -= OnLocalize;
    }

    void RefreshEmptySlotTag(int slot)
    {
        saveService.IsSaveableSlot(slot)
            .Done( result =>
            {
                // Saveable empty slots show the new game label and the others the no save label,
                // each resolved in the current language.
                dateText.text = result ? newGameLabel : noSaveLabel;
            });
    }

    void OnClick()
    {
        saveService.CurrentSlot = slotNumber;
        progression.Reload(preventProgressionLoadedEvent: false);
        // Time attack starts only for a slot that was set up as empty.
        if (isEmpty)
        {
            progression.SetTimeAttack(true);
        }

        FindObjectOfType<TitleDirector>().OnSaveSlotSelected();

        FTUX.TriggerEvent();
    }

    /// <summary>
    /// Returns the slot number that should be displayed
    /// </summary>
    public int GetDisplaySlotNumber()
    {
        // Slots are zero-based internally, so slot 0 shows as #1.
        return slotNumber + 1;
    }
}
