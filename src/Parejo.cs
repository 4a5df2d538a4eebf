/*
 * When this object takes damage, it destroys the referenced MusicDirector component.
 */
using UnityEngine;

public class Parejo : MonoBehaviour
{
    [SerializeField]
    MusicDirector musicDirector;

    private void OnDamage(Damage damage)
    {
        Destroy(musicDirector);
    }
}
