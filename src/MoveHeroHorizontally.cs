/*
 * When any collider enters the trigger, the hero's x is snapped to the respawn's x, and y and z
 * are kept.
 */
using UnityEngine;

public class MoveHeroHorizontally : MonoBehaviour
{
    public Transform respawn;

    private Transform heroTransform;
    private void OnTriggerEnter2D(Collider2D other)
    {
        heroTransform = Hero.instance.transform;
        heroTransform.position = new Vector3(respawn.position.x, heroTransform.position.y, heroTransform.position.z);
    }
}
