/*
 * Maps a slot index to a horizontal position that is spaced evenly from an origin.
 */
using System;
using UnityEngine;

[Serializable]
public class HorizontalScrollSelection
{
    public float SlotOffset { get; set; }

    private float origin { get; set; }

    public HorizontalScrollSelection(float origin, float slotOffset)
    {
        this.origin = origin;
        SlotOffset = slotOffset;
    }

    public float GetPosition(int index)
    {
        // For example, origin 10, offset 200 and index 3 give 10 + 3 × 200 = 610.
        return origin + index * SlotOffset;
    }
}
