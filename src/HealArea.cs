/*
 * On every physics step a collider stays inside, sends OnHeal to its object; objects without that
 * handler are skipped.
 */
using UnityEngine;

public class HealArea : MonoBehaviour
{
    void OnTriggerStay2D(Collider2D collision)
    {
        collision.gameObject.SendMessage("OnHeal", null, SendMessageOptions.DontRequireReceiver);
    }
}
