/*
 * Contract that exposes an unlock state, a localized description and an integer value.
 */
using I2.Loc;
using UnityEngine;

public interface IUnlockable
{
    bool Unlocked { get; }

    LocalizedString DescriptionKey { get; }

    int Value { get; }
}
