/*
 * Holds the text speed scale for the current save slot, reloading it whenever the slot changes. It
 * writes the value back only when it has changed since the last save. Listeners of onDataChanged
 * get a snapshot on reload and on setter calls that ask for one.
 */
using Atto;
using System;

public class SlotOptionsProvider : ISlotOptionsService
{
    private ISaveSlotService saveSlotService;
    private bool dirty;

    public event Action<SlotOptionsData> onDataChanged;

    public float TextSpeedScale { get; private set; }

    private readonly string textSpeedScaleKey = "textSpeedScale";

    public SlotOptionsProvider(ISaveSlotService saveSlotService)
    {
        this.saveSlotService = saveSlotService;
        saveSlotService.onSlotChange += Reload;
        Reload();
    }

    private void Reload()
    {
        saveSlotService.Load<float>(saveSlotService.CurrentSlot, textSpeedScaleKey, 1f).Done(speedScale =>
        {
            TextSpeedScale = speedScale;
        });

        // The event fires after Load is called, not inside its callback; the value it carries is
        // the new one only if the load has already resolved.
        TriggerChangedEvent(true);
    }

    public void SetTextSpeedScale(float speedScale, bool triggerChangedEvent = false)
    {
        TextSpeedScale = speedScale;
        NotifyModifiedFields(triggerChangedEvent);
    }

    private void NotifyModifiedFields(bool triggerChangedEvent)
    {
        SetDirty();
        TriggerChangedEvent(triggerChangedEvent);
    }

    public void Save()
    {
        if (dirty)
        {
            saveSlotService.Save(saveSlotService.CurrentSlot, textSpeedScaleKey, TextSpeedScale);
            dirty = false;
        }
    }

    private void SetDirty() => dirty = true;

    private void TriggerChangedEvent(bool trigger)
    {
        if (trigger)
            onDataChanged?.Invoke(new SlotOptionsData() { textSpeedScale = TextSpeedScale });
    }
}
