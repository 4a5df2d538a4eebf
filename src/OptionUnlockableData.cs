/*
 * Inspector-edited list of unlockable entries, serialized by Odin so that interface-typed items
 * can be stored.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;

public class OptionUnlockableData : SerializedMonoBehaviour
{
    [OdinSerialize]
    List<IUnlockable> data;

    public List<IUnlockable> Data { get { return data; } }
}
