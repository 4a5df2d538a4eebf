/*
 * Keeps a reusable pool of hero slots under one parent so that the list can be rebuilt without
 * destroying objects. Clear hides every slot and resets the active count. Add then takes the next
 * hidden slot in order, or creates one from the template when all are in use. Slot clicks are
 * forwarded to onCharacterClicked.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CharacterList
{
    /// <summary>
    /// Every slot ever created, in creation order; only the first activatedSlots of them are shown.
    /// </summary>
    private readonly List<HeroSlot> slots = new List<HeroSlot>();
    private HeroSlot heroSlotTemplate;
    private Transform parent;
    private int activatedSlots = 0;
    public int Count => activatedSlots;

    public event Action<SkinDataInfo> onCharacterClicked;

    public SkinDataInfo this[int i] => slots[i].Data;

    public CharacterList(HeroSlot template, Transform parent)
    {
        heroSlotTemplate = template;
        this.parent = parent;
    }

    public void Clear()
    {
        foreach (var slot in slots)
        {
            slot.Visible = false;
        }

        activatedSlots = 0;
    }

    public void Add(SkinDataInfo data)
    {
        HeroSlot slot = GetAvailableSlot();
        slot.LoadInfo(data);
    }

    private HeroSlot GetAvailableSlot()
    {
        HeroSlot slot;

        // For example, with 5 pooled slots, Clear and then 3 calls to Add reuse slots 0 to 2, so
        // Count is 3 and slots 3 and 4 stay hidden.
        if (activatedSlots >= slots.Count)
        {
            slot = HeroSlot.InstantiateSlot(heroSlotTemplate, parent);
            // This attaches the delegate that onCharacterClicked holds right now, so subscribers
            // must be added before a slot is created to receive its clicks.
            slot.onClick += onCharacterClicked;
            slots.Add(slot);
        }
        else
            slot = slots[activatedSlots];

        slot.Visible = true;
        activatedSlots++;

        return slot;
    }

    public int FindSlot(SkinDataInfo skin)
    {
        // Searches every pooled slot, hidden ones included, and returns -1 when none has matching
        // keys.
        return slots.FindIndex(slot => slot.Data.EqualKeys(skin));
    }
}
