using Atto;
using UnityEngine;

/// <summary>
/// Base of the objects that, in Start, react to whether their ending is unlocked in the current
/// slot.
/// </summary>
public abstract class OnEndingUnlock : MonoBehaviour
{
    [SerializeField]
    EndingTypes endingType;

    void Start()
    {
        OnUnlockedCondition(Core.Get<IProgressionService>().IsEndingUnlocked(endingType));
    }

    protected abstract void OnUnlockedCondition(bool active);
}
