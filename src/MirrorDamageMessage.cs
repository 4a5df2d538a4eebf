/*
 * Forwards every OnDamage message it gets to mirrorTarget; a target without that handler ignores
 * it.
 */
using UnityEngine;

public class MirrorDamageMessage : MonoBehaviour
{
    public GameObject mirrorTarget;

    void OnDamage(Damage damage)
    {
        mirrorTarget.SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
    }
}
