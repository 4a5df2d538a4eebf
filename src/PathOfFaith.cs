/*
 * Each frame, turns its box collider on only while the hero is moving sideways; standing still
 * turns it off.
 */
using UnityEngine;

public class PathOfFaith : MonoBehaviour
{
    BoxCollider2D boxCollider;

    private void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    private void Update()
    {
        boxCollider.enabled = !Mathf.Approximately(Hero.instance.character.Velocity.x, 0);
    }
}
