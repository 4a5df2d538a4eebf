using RSG;
using UnityEngine;

public enum NarrationBehaviour
{
    /// <summary>
    /// The default: a narration with options leaves the box open on them until one is chosen.
    /// </summary>
    Interactive,
    /// <summary>
    /// Secuential keeps this spelling; anything that references it by name must match.
    /// </summary>
    Secuential,
    WithEvents,
    EndOnInput
}
