using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cannons sold at the shop: each CannonType's cannon object (at the type's value in cannons)
/// stays hidden until that type is bought, for the rest of the run.
/// </summary>
public class CannonsManager : MonoBehaviour
{
    public static CannonsManager instance;

    [SerializeField]
    private GameObject[] cannons = new GameObject[0];

    private readonly HashSet<CannonType> unlocked = new HashSet<CannonType>();

    void Awake()
    {
        instance = this;
        foreach (var cannon in cannons)
        {
            if (cannon != null)
                cannon.SetActive(false);
        }
    }

    public bool IsCannonAvailable(CannonType type)
    {
        return unlocked.Contains(type);
    }

    public void UnlockCannon(CannonType type)
    {
        unlocked.Add(type);
        int index = (int)type;
        if (index < cannons.Length && cannons[index] != null)
            cannons[index].SetActive(true);
    }
}
