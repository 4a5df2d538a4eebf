using UnityEngine;

/// <summary>
/// Loads its ending at once when hugged, unless the ending type is left at its default value.
/// </summary>
public class HuggableMinion : MonoBehaviour, IHuggable
{
    public EndingTypes hugEndingType;

    public GameObject hugTarget => gameObject;

    public void Hug()
    {
        if (hugEndingType != default(EndingTypes))
            GameplayDirector.LoadEnding(hugEndingType, 0f);
    }

    public bool IsHugEnabled => true;
    public bool CanPassObstacles => false;
}
