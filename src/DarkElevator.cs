/*
 * Drives an UpAndDownPlatform. An inspector button starts the platform after a delay, and two
 * methods flip its travel direction while moving the object by topOffset. Positive speed pairs
 * with the lower position: with speed 2 and topOffset 3, Activate_ leaves speed at -2 and the
 * object 3 units higher.
 */
using UnityEngine;
using DG.Tweening;
using PlatformerPro;
using Sirenix.OdinInspector;

public class DarkElevator : MonoBehaviour
{
    [SerializeField]
    private float delay = 0.5f;
    private UpAndDownPlatform platform;

    private void Awake()
    {
        platform = GetComponent<UpAndDownPlatform>();
    }

    [Button]
    private void ActivateElevator_()
    {
        Sequence seq = DOTween.Sequence();
        seq.InsertCallback(delay, delegate ()
        {
            platform.Activate(null);
        });
    }

    private void Activate_()
    {
        if (platform.speed > 0)
        {
            platform.speed = -platform.speed;
            transform.position = transform.position + Vector3.up * platform.topOffset;
        }
    }

    public void SetElevatorDown()
    {
        if (platform.speed < 0)
        {
            platform.speed = -platform.speed;
            transform.position = transform.position - Vector3.up * platform.topOffset;
        }
    }
}
