/*
 * Builds the title screen's save slot list from ISaveSlotService. All slots but the last come from
 * a prefab, and the last goes to a fixed slot that cannot save. Slot counts and progression data
 * arrive through promises, so the hero tool button is updated as each slot's data arrives. Closing
 * the hero tool refreshes the hero skins service.
 */
using UnityEngine;
using UnityEngine.UI;

public class SavePanelController : MonoBehaviour
{
    [SerializeField]
    SaveSlotController slotPrefab;
    
    [SerializeField]
    SaveSlotController slotWithoutSave;

    [SerializeField]
    Button heroToolButton;

    ISaveSlotService saveService;
    AppLauncher heroToolLauncher;

    void Awake()
    {
        saveService = Atto.Core.Get<ISaveSlotService>();
        
        heroToolLauncher = heroToolButton.GetComponent<AppLauncher>();
        heroToolLauncher.OnAppClosed += OnToolClosed;
    }

    public void Start()
    {
        LoadSlots();
    }

    void LoadSlots()
    {
        int currentSlot = saveService.CurrentSlot;

        IProgressionService progression = Atto.Core.Get<IProgressionService>();

        bool showHeroToolButton = false;
        
        saveService.GetMaxSlots()
            .Then( maxSlots =>
            {
                // The last slot index is kept for slotWithoutSave: with 4 slots, indices 0 to 2
                // are created and index 3 cannot save.
                int maxSaveSlots = maxSlots - 1;
                for(int i = 0; i < maxSaveSlots; i++)
                {
                    var newSlot = Instantiate(slotPrefab, transform);
                    
                    // Copied so each callback, which may run after the loop, gets its own slot
                    // index.
                    var index = i;
                    progression.GetProgressionData(i)
                        .Then( data =>
                        {
                            newSlot.Setup(index, data);
                            // Once any slot has all endings, the flag stays true.
                            showHeroToolButton |= data.hasAllEndings;
                            // Data that arrives after the loop still shows the tool button.
                            heroToolButton.gameObject.SetActive(showHeroToolButton);
                        },
                        e =>  {
                            Debug.LogError(e);
                        });
                }
                SetSlotNotSaveable(maxSaveSlots);

                // Runs before the progression callbacks may have finished; each callback sets the
                // tool button again with the data that has arrived.
                heroToolButton.gameObject.SetActive(showHeroToolButton);
            })
            .Catch( e =>
            {
                Debug.LogError(e);
            });
    }

    void SetSlotNotSaveable(int lastSlot)
    {
        saveService.AddNotSaveableSlot(lastSlot);
        slotWithoutSave.Setup(lastSlot, ProgressionDataGenerator.EMPTY);
    }

    /// <summary>
    /// Marks every slot index from 0 to maxSlots - 1 as not saveable.
    /// </summary>
    void MakeAllSlotsNotSaveable()
    {
        saveService.GetMaxSlots()
            .Then(maxSlots =>
            {
                for (int i = 0; i < maxSlots; i++)
                {
                    saveService.AddNotSaveableSlot(i);
                }
            })
            .Catch(e =>
            {
                Debug.LogError(e);
            });
    }

    void OnToolClosed()
    {
        Atto.Core.Get<IHeroSkinsService>().Refresh();
    }
}
