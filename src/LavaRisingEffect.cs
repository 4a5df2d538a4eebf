/*
 * When a collider enters the area, the lava transform is placed at a fixed proportion of the game
 * camera's view and parented to the camera so it moves with it, and the particles start. On exit
 * the lava is unparented and left where it is, and the particles stop after
 * timeAfterExitDeactivation seconds. The delayed stop is kept in stopParticles so that entering
 * again can cancel it.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine;

public class LavaRisingEffect : TriggerArea
{
    [SerializeField] private Transform lava;
    [SerializeField] private ParticleSystem particles;
    [SerializeField, Range(0, 1.5f)] private float onCameraProportionPositionX;
    [SerializeField, Range(0, 1.5f)] private float onCameraProportionPositionY;
    [SerializeField] private float timeAfterExitDeactivation;

    private Sequence stopParticles;

    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        Camera camera = ProCamera2D.Instance.GameCamera;

        // The proportions are turned into pixels and then into world space. 0 is the left or
        // bottom edge and 1 is the right or top edge; LerpUnclamped lets values up to 1.5 go past
        // the screen. For example, X = 0.5 on a 1920-pixel-wide camera gives 960.
        Vector2 cameraPosition = camera.ScreenToWorldPoint(new Vector2(Mathf.LerpUnclamped(0, camera.pixelWidth, onCameraProportionPositionX), Mathf.LerpUnclamped(0, camera.pixelHeight, onCameraProportionPositionY)));
        lava.SetParent(camera.transform);
        // Coming back in before the delayed stop cancels it.
        stopParticles.Kill();
        particles.Play();
        // Sets the world position after parenting, so the lava keeps that offset from the camera
        // from now on.
        lava.position = cameraPosition;
    }

    protected override void OnTriggerExitAction(Collider2D collider)
    {
        lava.SetParent(null);
        // Stored so that OnTriggerEnterAction can kill the pending Stop before it fires.
        stopParticles = DOTween.Sequence().InsertCallback(timeAfterExitDeactivation, particles.Stop);
    }
}
