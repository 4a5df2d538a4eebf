using RSG;
using UnityEngine;

public enum NarrationBehaviour
{
    /// <summary>
    /// Secuential keeps this spelling; anything that references it by name must match.
    /// </summary>
    Secuential,
    WithEvents,
    EndOnInput,
    /// <summary>
    /// A narration with options leaves the box open on them until one is chosen.
    /// </summary>
    Interactive
}
