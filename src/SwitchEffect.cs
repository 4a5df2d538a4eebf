/*
 * Switch effects, with None as the zero default.
 */
using UnityEngine;


public enum SwitchEffect
{
    None,
    VerticalFlip,
    Squash
}
