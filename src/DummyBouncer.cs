/*
 * Each frame after all Update calls, places the hero at this object's position, so the hero
 * follows it.
 */
using UnityEngine;

public class DummyBouncer : MonoBehaviour
{
    void LateUpdate()
    {
        Hero.instance.transform.position = transform.position;
    }
}
