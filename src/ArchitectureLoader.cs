/*
 * Instantiates the configured prefabs once per run, the Steam one first and then the array in
 * order.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ArchitectureLoader : MonoBehaviour {

    public ArchitectureObject[] architectureObjects;


    [Title("Steam Specific Architectures")]
    public ArchitectureObject steamArchitecture;

    /// <summary>
    /// It is static, so a loader in a later-loaded scene finds it already set and skips
    /// instantiation.
    /// </summary>
    static bool isLoaded = false;

    void Awake () {
        if (isLoaded)
        {
            return;
        }
        isLoaded = true;
        InstantiateObjects();

    }

    private void InstantiateObjects()
    {
        steamArchitecture.Instantiate();

        foreach (var architectureObject in architectureObjects)
        {
            architectureObject.Instantiate();
        }
    }
}
