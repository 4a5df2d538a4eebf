/*
 * Lists the user's published character mods five at a time across ugcSlots, which must hold at
 * least five slots. RefreshMods asks the mod service for all published mods, replaces userItems
 * and redraws the page. It also reruns whenever SteamUGCUtils reports an item update while this
 * object is enabled. Changing currentPaginationIndex from the buttons, PrevPage or NextPage clamps
 * it and redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class UserUGCManager : MonoBehaviour
{
    public Button                   prevButton;
    public Button                   nextButton;
    public List<UGCSlot>            ugcSlots;
    public List<CharacterModItem>   userItems;

    public static UserUGCManager instance;
    
    int currentPaginationIndex
    {
        get => _currentPaginationIndex;
        set
        {
            // Clamped to the range 0 to maxPageCount, then the slots are redrawn on every
            // assignment.
            _currentPaginationIndex = Mathf.Clamp( value, 0, maxPageCount );
            RefreshList();
        }
    }
    int _currentPaginationIndex;

    int currentDisplayed;

    /// <summary>
    /// Five items per page, rounded up, so 12 items give 3 pages.
    /// </summary>
    int maxPageCount => Mathf.CeilToInt(userItems.Count / 5f );

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        prevButton.onClick.AddListener( () =>
        {
            currentPaginationIndex--;
        });

        nextButton.onClick.AddListener( () =>
        {
            currentPaginationIndex++;
        });

        RefreshMods();
    }

    private void OnEnable() 
    {
        SteamUGCUtils.OnUpdateitem += RefreshMods;
    }

    private void OnDisable() 
    {
        SteamUGCUtils.OnUpdateitem -= RefreshMods;
    }

    [Button]
    public void RefreshMods()
    {
        Atto.Core.Get<IModService>()
            .QueryAllPublishedMods()
            .Then(
                (result) =>
                {
                    userItems = result;
                    RefreshList();
                }
            );
    }

    void    RefreshList()
    {
        currentDisplayed    = 0;
        for (int i = 0; i < 5; i++)
        {
            UGCSlot slot = ugcSlots[i];
            // Page 1 maps slots 0 to 4 onto items 5 to 9; slots past the end of the list are
            // cleared.
            int itemIndex = currentPaginationIndex * 5 + i;

            Debug.Log( "Listing item "+itemIndex+" on slot "+i);

            if( itemIndex < userItems.Count )
            {
                CharacterModItem item = userItems[itemIndex];
                Debug.Log( "Item in list: "+item.title, slot );
                slot.DisplayItem( item );
                currentDisplayed++;
            }
            else
            {
                Debug.Log( "Item out of list for slot "+i, slot );
                slot.DisplayItem( null );
            }
        }
        RefreshButtons();
    }

    void    RefreshButtons()
    {
        prevButton.interactable = currentPaginationIndex > 0;
        // Next stays enabled while a later page exists or the shown page is full. With 10 items on
        // page 1, the test 1 < 1 fails, but five displayed items keep the button enabled.
        nextButton.interactable = currentPaginationIndex < maxPageCount - 1 || currentDisplayed == 5;
    }
    
    public void PrevPage()
    {
        currentPaginationIndex--;
    }

    public void NextPage()
    {
        currentPaginationIndex++;
    }
}
