/*
 * Keeps this camera's viewport rect equal to the ProCamera2D game camera's by copying it every
 * LateUpdate.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScreenRectFollower : MonoBehaviour
{
    private Camera mainCamera;
    private Camera camera;

	private void Awake()
	{
        mainCamera = ProCamera2D.Instance.GameCamera;
        camera = GetComponent<Camera>();
	}

	private void LateUpdate()
	{
        camera.rect = mainCamera.rect;
	}
}
