/*
 * Huggable trap: a hug runs Chomp, which fires the chomp animation and deactivates the hero's
 * object. It then plays either the scream or the quieter clip, depending on ScreamersAllowed, and
 * calls LaunchEnding. Only the scream path moves the camera, shaking it and zooming toward the
 * princess.
 */
using UnityEngine;
using DG.Tweening;
using Atto;
using Sirenix.OdinInspector;
using Com.LuisPedroFonseca.ProCamera2D;

public class FakePrincess : MonoBehaviour, IHuggable
{
	[SerializeField] ShakePreset shakePreset;

	[Title("Zoom Tween")]
	[SerializeField] float zoomTarget;
	[SerializeField] float zoomDuration;

	[SerializeField] Ease zoomEase;

	[SerializeField] Vector2 cameraOffset;

	[SerializeField] AudioSource screamSource;
	[SerializeField] AudioSource noScreamSource;

	Animator animator;

	public GameObject hugTarget => gameObject;

	private void Start()
	{
		animator = GetComponent<Animator>();
	}

	[Button]
	public void GetSick()
	{
		animator.SetTrigger("SickTrigger");
	}

	[Button]
	public void Chomp()
	{
		animator.SetTrigger("ChompTrigger");
		Hero.instance.gameObject.SetActive(false);
		TryTriggerScreamParts();
		GetComponent<EndLauncher>().LaunchEnding();
	}

	private void TryTriggerScreamParts()
	{
        if (Core.Get<IMainDatabaseOptionsService>().ScreamersAllowed)
        {
			TriggerZoom();
			PlaySound(screamSource);
			return;
		}

		PlaySound(noScreamSource);
	}

    private void TriggerZoom()
    {
		var proCamera = ProCamera2D.Instance;

		Core.Get<IEventService>().Trigger(new E_CameraShake() { shakePreset = shakePreset });
		// Clearing the targets and disabling the boundary and room extensions stops ProCamera2D
		// from pulling the camera away from the zoom.
		proCamera.CameraTargets.Clear();
		proCamera.GameCamera.DOOrthoSize(zoomTarget, zoomDuration).SetEase(zoomEase);
		// The target keeps the ProCamera2D object's z; e.g. a princess at (3, 1) with cameraOffset
		// (0, 0.5) aims at (3, 1.5).
		proCamera.GameCamera.transform.DOMove(new Vector3(transform.position.x, transform.position.y, ProCamera2D.Instance.transform.position.z) + (Vector3)cameraOffset, zoomDuration);

		proCamera.GetComponent<ProCamera2DNumericBoundaries>().enabled = false;
		proCamera.GetComponent<ProCamera2DRooms>().enabled = false;
	}

	private void PlaySound(AudioSource source)
    {
        // Play is skipped while the clip is already playing, so a repeated chomp does not restart
        // it.
        if (!source.isPlaying)
        {
			source.Play();
        }
    }

    public void OnDrawGizmos()
    {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position + (Vector3)cameraOffset, 0.1f);
	}

    public void Hug()
    {
		Chomp();
    }

    public bool IsHugEnabled => false;
    public bool CanPassObstacles => false;
}
