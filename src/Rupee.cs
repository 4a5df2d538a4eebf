using UnityEngine;

/// <summary>
/// A gem lying in the world: the first bag that passes over it collects its value.
/// </summary>
public class Rupee : MonoBehaviour
{
    public int value = 1;
    private bool picked;

    public void Pick(CharacterItem_Bag bag)
    {
        if (picked)
            return;

        picked = true;
        bag.AddRupees(value);
        Destroy(gameObject);
    }
}
