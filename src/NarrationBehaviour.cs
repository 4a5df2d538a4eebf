using RSG;
using UnityEngine;

public enum NarrationBehaviour
{
    /// <summary>
    /// Secuential keeps this spelling; anything that references it by name must match.
    /// </summary>
    Secuential,
    WithEvents,
    EndOnInput
}
