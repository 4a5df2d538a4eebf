using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selection over the hero slots under this object: a clicked slot, or Submit on the selected one,
/// raises onSelect with its skin.
/// </summary>
public class CharacterListUIController : MonoBehaviour
{
    public event Action<SkinDataInfo> onSelect;

    private HeroSlot current;

    /// <summary>
    /// Must run before the list makes its first slot, since each slot copies the click handlers
    /// present when it is made.
    /// </summary>
    public void Setup(CharacterList list)
    {
        list.onCharacterClicked += skin => SelectSlot(skin, true);
    }

    /// <summary>
    /// Gives the focus to the current slot, or to the first one.
    /// </summary>
    public void Select()
    {
        if (current == null || !current.Visible)
            current = GetComponentInChildren<HeroSlot>();
        if (current != null)
            current.Select();
    }

    public void SelectSlot(SkinDataInfo skin, bool notify)
    {
        foreach (var slot in GetComponentsInChildren<HeroSlot>())
        {
            if (slot.Data.EqualKeys(skin))
            {
                current = slot;
                slot.Select();
                break;
            }
        }
        if (notify)
            onSelect?.Invoke(skin);
    }

    private void Update()
    {
        var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        var slot = selected != null ? selected.GetComponent<HeroSlot>() : null;
        if (slot != null && slot.transform.IsChildOf(transform) && Input.GetButtonDown("Submit"))
            SelectSlot(slot.Data, true);
    }
}
