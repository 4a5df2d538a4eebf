using System;
using RSG;

/// <summary>
/// Saved data per slot. The overloads without a slot use CurrentSlot.
/// </summary>
public interface ISaveSlotService
{
    event Action onSlotChange;
    int CurrentSlot { get; set; }

    IPromise<int> GetMaxSlots();
    IPromise<bool> IsSlotEmpty(int slot);
    IPromise<T> Load<T>(int slot, string id, T defaultValue = default);
    IPromise<T> Load<T>(string id, T defaultValue = default);
    void Save<T>(int slot, string id, T value);
    void Save<T>(string id, T value);
    IPromise<DateTime> GetSlotSaveTime(int slot);
    void AddNotSaveableSlot(int slot);
    IPromise<bool> IsSaveableSlot(int slot);
    IPromise<bool> RemoveSlot(int slot);
}
