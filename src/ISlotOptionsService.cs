/*
 * Same shape as the screamers option service, but here the value is a text speed scale.
 */
using System;

public struct SlotOptionsData
{
    public float textSpeedScale;
}

public interface ISlotOptionsService
{
    event Action<SlotOptionsData> onDataChanged;
    float TextSpeedScale { get; }
    void SetTextSpeedScale(float speed, bool triggerChangedEvent = false);
    void Save();
}
