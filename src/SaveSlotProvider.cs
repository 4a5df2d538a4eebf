/*
 * Maps numbered save slots onto an IDataBase by storing each key as "Slot_{slot}_{key}", while the
 * selected slot and the slot count sit under unprefixed keys. Slots marked unsaveable are held in
 * a static set shared by every instance for the life of the process. They ignore writes, read back
 * their defaults and count as empty. Each slot write also stamps LastSaveTime, which IsSlotEmpty
 * and GetSlotSaveTime read.
 */
using System;
using System.Collections.Generic;
using RSG;
using UnityEngine;

public class SaveSlotProvider : ISaveSlotService
{
    private static readonly string MaxSlotsKey = "MaxSlots";
    private static readonly string LastSlotSelectedKey = "LastSlotSelected";
    private static readonly string LastSaveTimeKey = "LastSaveTime";
    private static readonly string SlotFormat = "Slot_{0}_{1}";
    private static readonly int DefaultMaxSlots = 9;
    /// <summary>
    /// Static, so slots added through any instance apply to all of them, and nothing here ever
    /// removes one.
    /// </summary>
    private static readonly HashSet<int> slotsWithoutSaving = new HashSet<int>();

    private int currentSlot;
    private IDataBase dataBase;

    public event Action onSlotChange;

    public int CurrentSlot
    {
        get => currentSlot;
        // The setter saves the choice and raises onSlotChange. The constructor writes the field
        // directly, so restoring the last slot does neither.
        set
        {
            currentSlot = value;
            dataBase.Save(LastSlotSelectedKey, currentSlot);
            onSlotChange?.Invoke();
        }
    }

    public SaveSlotProvider(IDataBase dataBase, params int[] slotsWithoutSave)
    {
        this.dataBase = dataBase;
        // Until this load resolves, currentSlot stays 0.
        dataBase.Load<int>(LastSlotSelectedKey, 0).Then(lastSlot =>
        {
            currentSlot = lastSlot;
        });

        slotsWithoutSaving.UnionWith(slotsWithoutSave);
    }

    public SaveSlotProvider() : this(Atto.Core.Get<IDataBase>()) { }

    public IPromise<int> GetMaxSlots()
    {
        var result = new Promise<int>();
        dataBase.Load(MaxSlotsKey, -1).Then(maxSlots =>
        {
            // Any stored value other than 9, including a missing one, is overwritten, so the
            // promise always resolves 9.
            if (maxSlots == -1 || maxSlots != DefaultMaxSlots)
            {
                dataBase.Save(MaxSlotsKey, DefaultMaxSlots);
                result.Resolve(DefaultMaxSlots);
            }
            else
            {
                result.Resolve(maxSlots);
            }
        });

        return result;
    }

    public IPromise<bool> IsSlotEmpty(int slot)
    {
        var result = new Promise<bool>();

        if (!IsSaveableSlotInternal(slot))
        {
            result.Resolve(true);
            return result;
        }

        dataBase.Load(GetSlotKey(slot, LastSaveTimeKey), string.Empty).Then(saveTime =>
        {
            // A slot counts as empty when it has no save timestamp.
            result.Resolve(string.IsNullOrEmpty(saveTime));
        });

        return result;
    }

    public IPromise<T> Load<T>(int slot, string id, T defaultValue = default)
    {
        // Unsaveable slots never touch the database and resolve to defaultValue.
        if (IsSaveableSlotInternal(slot))
            return dataBase.Load(GetSlotKey(slot, id), defaultValue);

        var defaultPromise = new Promise<T>();
        defaultPromise.Resolve(defaultValue);
        return defaultPromise;
    }

    public IPromise<T> Load<T>(string id, T defaultValue = default)
    {
        return Load(CurrentSlot, id, defaultValue);
    }

    /// <summary>
    /// Each write also stamps the slot's last save time in UTC, in the round-trip format, which
    /// reads back under any culture.
    /// </summary>
    public void Save<T>(int slot, string id, T value)
    {
        if (!IsSaveableSlotInternal(slot))
            return;

        dataBase.Save(GetSlotKey(slot, id), value);
        dataBase.Save(GetSlotKey(slot, LastSaveTimeKey), DateTime.UtcNow.ToString("o"));
    }

    public void Save<T>(string id, T value)
    {
        Save(CurrentSlot, id, value);
    }

    public IPromise<DateTime> GetSlotSaveTime(int slot)
    {
        var result = new Promise<DateTime>();
        // For unsaveable slots the promise is resolved here, without the database lookup below.
        if (!IsSaveableSlotInternal(slot))
        {
            // Unsaveable slots get the result of a failed parse converted to local time, whereas a
            // saveable slot with no stamp gets DateTime.MinValue as is.
            result.Resolve(GetDefaultDate(null));
            return result;
        }

        dataBase.Load<string>(GetSlotKey(slot, LastSaveTimeKey), null).Then(saveTime =>
        {
            if (string.IsNullOrEmpty(saveTime))
                result.Resolve(DateTime.MinValue);
            else
                result.Resolve(GetDefaultDate(saveTime));
        });

        return result;
    }
    
    public void AddNotSaveableSlot(int slot)
    {
        slotsWithoutSaving.Add(slot);
    }
    
    public void SetAllNotSaveable()
    {
        // Only slots 0 to 8 are marked; higher numbers stay saveable.
        for (var i = 0; i < DefaultMaxSlots; i++)
        {
            AddNotSaveableSlot(i);
        }
    }
    
    public IPromise<bool> IsSaveableSlot(int slot)
    {
        var result = new Promise<bool>();
        result.Resolve(IsSaveableSlotInternal(slot));
        return result;
    }
    
    public IPromise<bool> RemoveSlot(int slot)
    {
        var promise = new Promise<bool>();
        if (IsSaveableSlotInternal(slot))
        {
            // The prefix ends in an underscore, so for slot 1 it is "Slot_1_", which is not a
            // prefix of slot 10's "Slot_10_" keys. PlayerPrefsDataBase throws
            // NotSupportedException from both calls.
            List<string> keys = dataBase.GetKeysWith(string.Format(SlotFormat, slot, ""));
            dataBase.RemoveKeys(keys);
            promise.Resolve(true);
        }
        else
        {
            // Resolves true with nothing removed.
            promise.Resolve(true);
        }
                
        return promise;
    }

    private DateTime GetDefaultDate(string saveTime)
    {
        var date = DateTime.MinValue;
        // A stamp in round-trip format parses back and is returned in local time.
        DateTime.TryParse(saveTime, out date);
        return date.ToLocalTime();
    }

    private bool IsSaveableSlotInternal(int slot)
    {
        return !slotsWithoutSaving.Contains(slot);
    }

    // Slot dependant keys are stored like this "Slot_4_TimePlaying" (for slot 4, and key TimePlaying).
    private string GetSlotKey(int slot, string key)
    {
        return string.Format(SlotFormat, slot, key);
    }
}
