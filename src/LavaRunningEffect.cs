/*
 * Like the rising lava, but the particle system itself is moved. On enter it is placed at a
 * proportion of the camera view, parented to the camera, and started. On exit it is unparented and
 * stopped after timeAfterExitDeactivation seconds through a DOTween callback.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine;

public class LavaRunningEffect : TriggerArea
{
    [SerializeField] private ParticleSystem particles;
    [SerializeField, Range(0, 1.5f)] private float onCameraProportionPositionX;
    [SerializeField, Range(0, 1.5f)] private float onCameraProportionPositionY;
    [SerializeField] private float timeAfterExitDeactivation;

    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        Camera camera = ProCamera2D.Instance.GameCamera;
        // Proportion 0 is the left or bottom edge and 1 is the right or top edge; LerpUnclamped
        // allows values up to 1.5 past the screen. For example, Y = 0.25 on a 1080-pixel-high
        // camera gives 270.
        Vector2 cameraPosition = camera.ScreenToWorldPoint(new Vector2(Mathf.LerpUnclamped(0, camera.pixelWidth, onCameraProportionPositionX), Mathf.LerpUnclamped(0, camera.pixelHeight, onCameraProportionPositionY)));
        particles.transform.SetParent(camera.transform);
        particles.Play();
        // This world position becomes the fixed offset from the camera while the system stays
        // parented.
        particles.transform.position = cameraPosition;
    }

    protected override void OnTriggerExitAction(Collider2D collider)
    {
        particles.transform.SetParent(null);
        DOTween.Sequence().InsertCallback(timeAfterExitDeactivation, particles.Stop);
    }
}
