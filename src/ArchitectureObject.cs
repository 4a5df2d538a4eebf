/*
 * Pairs a prefab with a flag: Instantiate clones the prefab and, when the flag is set, keeps the
 * clone alive across scene loads.
 */
using System;
using UnityEngine;

[Serializable]
public class ArchitectureObject  {

    [SerializeField]
    private GameObject gameObject;
    [SerializeField]
    private bool dontDestroyOnLoad;

    public void Instantiate()
    {
        var instance = GameObject.Instantiate(gameObject);
        if (dontDestroyOnLoad)
        {
            GameObject.DontDestroyOnLoad(instance); 
        }
    }

}
