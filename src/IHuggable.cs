/*
 * Contract for a huggable object, exposing its target and its availability flags.
 */
using UnityEngine;

public interface IHuggable
{
    GameObject hugTarget { get; }
    void Hug();
    bool IsHugEnabled { get; }

    bool CanPassObstacles { get; }
}
