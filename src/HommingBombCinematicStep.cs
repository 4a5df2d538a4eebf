/*
 * Plays a homing-bomb cinematic on the manager's object as a single DOTween sequence. The bomb
 * rises while spinning, then the spin is stopped and the bomb is reset upright. It is then
 * reparented to the path object, which carries it along the fixed waypoints. At the end it
 * explodes: particles, sound, camera shake, hiding the guard and the bomb sprite, and breaking
 * nearby colliders. An exclamation mark is shown partway through, and the step reports done only
 * when the whole sequence completes.
 */
using Atto;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class HommingBombCinematicStep : CinematicStepBase
{
    /// <summary>
    /// World-space points for the flight. They are passed as the path target for the path object's
    /// own transform, so the bomb only follows them once it is parented to that object.
    /// </summary>
    static readonly Vector3[] waypoints = new Vector3[]
    {
        new Vector3(187.7208f, 14.1306f,  0),
        new Vector3(183.7196f, 15.80853f, 0),
        new Vector3(180.2413f, 13.03581f, 0),
        new Vector3(182.1542f, 8.798386f, 0),
        new Vector3(187.4528f, 8.983482f, 0),
        new Vector3(189.9058f, 14.67046f, 0),
        new Vector3(184.6806f, 18.36485f, 0),
        new Vector3(171.5629f, 13.64399f, 0),
    };
    
    private bool done;

    [Title("Ascension parameters"), SerializeField]
    private float rotationVelocity;
    [SerializeField] private float verticalMoveTo = 4;
    [SerializeField] private float timeToMove = 3;

    
    [Title("Travelling parameters"), SerializeField]
    private GameObject trail;
    [SerializeField] private DOTweenPath path;
    [SerializeField] private AudioSource shootAudio;

    [Title("Explosion parameters"), SerializeField]
    private ParticleSystem explosion;
    [SerializeField] private GameObject exclamationMark;
    [SerializeField] private GameObject guard;
    [SerializeField] private AudioSource explosionAudio;
    [SerializeField] private Com.LuisPedroFonseca.ProCamera2D.ShakePreset explosionShake;
    /// <summary>
    /// Fraction of the rise plus travel time at which the exclamation mark is shown. 0 shows it at
    /// the very start.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float exclamationMarkAppearsAt = 0;

    public override bool IsDone() => done;

    public override void RunStep(CinematicManager manager)
    {
        var sequence = DOTween.Sequence();

        var transform = manager.transform;
        // The spin tween is not part of the sequence. With infinite incremental loops it adds
        // rotationVelocity degrees about Z every second until it is killed in the first callback.
        var rotation = transform.DORotate(Vector3.forward * rotationVelocity, 1, RotateMode.Fast)
            .SetLoops(-1, LoopType.Incremental)
            .SetEase(Ease.Linear)
            .SetRelative();

        // The rise is relative, so the bomb climbs verticalMoveTo units above wherever it starts.
        sequence.Append(transform.DOMoveY(verticalMoveTo, timeToMove).SetRelative());

        sequence.AppendCallback(() =>
        {
            // Killing without completion stops the endless spin tween that targets this transform.
            // Without this it would keep rotating the bomb during the flight.
            transform.DOKill(false);
            manager.GetComponent<SpriteRenderer>().flipY = false;
            transform.eulerAngles = Vector3.zero;
        });

        sequence.AppendCallback(() =>
        {
            // Once parented, the bomb moves with the path object's tween. The local -90° Z
            // rotation sets how it faces relative to that object while the path tween steers the
            // parent.
            transform.SetParent(path.transform);
            transform.localEulerAngles = new Vector3(0, 0, -90);
            trail.SetActive(true);
            shootAudio?.Play();
        });

        // Catmull-Rom path with resolution 10 in 2D side-scroller mode. SetLookAt(0.01f) turns the
        // path object toward a point 1% further along the path, so the bomb points along its
        // course.
        sequence.Append(path.transform.DOPath(waypoints, path.duration, PathType.CatmullRom, PathMode.Sidescroller2D, 10)
            .SetLookAt(0.01f)
            .SetEase(Ease.Linear));

        sequence.AppendCallback(() =>
        {
            explosion.Play();
            explosionAudio.Play();
            Core.Get<IEventService>().Trigger<E_CameraShake>(new E_CameraShake { shakePreset = explosionShake });
            guard.SetActive(false);
            exclamationMark.SetActive(false);

            manager.GetComponent<SpriteRenderer>().enabled = false;
            // Uses the bomb's position at the end of the path as the centre of the blast.
            DestroyTiles(transform);
        });

        // Inserted at an absolute time, not appended. For example, timeToMove 3, path.duration 5
        // and exclamationMarkAppearsAt 0.5 give (3+5)*0.5 = 4 s, which is one second into the
        // flight. The explosion callback later hides the mark again.
        sequence.InsertCallback((timeToMove + path.duration) * exclamationMarkAppearsAt, () =>
        {
            exclamationMark.SetActive(true);
        });

        sequence.OnComplete(() => { done = true; });
    }

    /// <summary>
    /// Sends "Break" to every GameObject with a 2D collider within a radius of 4 of the given
    /// position. DontRequireReceiver means objects without a Break method are skipped silently,
    /// without an error.
    /// </summary>
    static void DestroyTiles(Transform transform)
    {
        const string breakMethodName = "Break";

        var collisions = Physics2D.OverlapCircleAll(transform.position, 4);
        foreach (var item in collisions)
        {
            item.SendMessage(breakMethodName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
