/*
 * Holds one public sprite, set in the inspector.
 */
using UnityEngine;

public class PortraitOverride : MonoBehaviour
{
    public Sprite sprite;
}
