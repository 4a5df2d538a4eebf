/*
 * Raises the door by one eighth of a unit each time Activate_ runs.
 */
using UnityEngine;

public class PixelByPixelDoor : MonoBehaviour
{
    private void Activate_()
    {
        transform.position += Vector3.up * 1 / 8f;
    }
}
