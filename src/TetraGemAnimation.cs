/*
 * Moves a gem each frame with its own velocity and acceleration integration, in two modes. While
 * centerTarget is set, the gem is pulled toward it, pushed away from each entry in targets and
 * kept within maxRadius of it. After MoveToCollectPosition clears centerTarget, the gem is pulled
 * back to its starting local position under heavier friction. It stops itself once it is close
 * enough or after maxTimeToRelax seconds.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class TetraGemAnimation : MonoBehaviour
{
    public float mass = 1;
    public float gravity = 100;
    public float averageRadius = 0.5f;
    public float friction = 0.1f;
    public float initialSpeed = 1f;
    public float pullToCenter = 1f;
    public bool disableLineRenderers = true;

    public Transform centerTarget;
    public Transform[] targets;
    public float maxRadius = 0.8f;
    public float maxTimeToRelax = 12f;
    public float delayAfterSimulation = 0.1f;

    /// <summary>
    /// Local position captured in Start; the relax mode returns the gem to this point.
    /// </summary>
    private Vector2 startPosition;

    /// <summary>
    /// Integrated world position, written to the transform each frame after clamping.
    /// </summary>
    private Vector2 position;
    private Vector2 speed;
    private Vector2 accel;

    private TrailRenderer trailRenderer;

    private float relaxStartTimestamp;

    bool enableSimulation;
    public bool isInRelaxedPosition;

    // Use this for initialization
    void Start()
    {
        trailRenderer = GetComponent<TrailRenderer>();

        position = transform.position;
        startPosition = transform.localPosition;
        speed = Random.insideUnitCircle * initialSpeed;

        // The simulation starts after delayAfterSimulation seconds, with a random starting
        // velocity of magnitude up to initialSpeed.
        Invoke("StartSimulation", delayAfterSimulation);
    }

    void StartSimulation()
	{
        enableSimulation = true;
	}

    // Update is called once per frame
    void Update()
    {
        if (enableSimulation)
        {
            accel = Vector2.zero;

            Vector2 centerForce = Vector2.zero;
            if (centerTarget != null)
            {
                centerForce = centerTarget.position - transform.position;
                Debug.DrawLine(transform.position, centerTarget.position, Color.green);
            } else
            {
                centerForce = startPosition - (Vector2)transform.localPosition;
            }
            // The squared distance is compared with averageRadius, so there is no pull within
            // sqrt(averageRadius) of the center; with 0.5 that is about 0.71.
            if (centerForce.sqrMagnitude >= averageRadius)
            {
                // The pull grows with the square of the distance and with the number of targets;
                // at distance 2 it is 4 × 100 × n per unit mass. With an empty targets array there
                // is no pull.
                var closerForce = centerForce.normalized * centerForce.sqrMagnitude * gravity * targets.Length * pullToCenter;
                accel += closerForce / mass;
            }

            if (centerTarget != null)
            {
                foreach (var target in targets)
                {
                    centerForce = target.position - transform.position;
                    if (centerForce.sqrMagnitude >= averageRadius)
                    {
                        // Repulsion from each target is linear in the offset.
                        var force = centerForce * gravity;
                        accel -= force / mass;
                        Debug.DrawLine(transform.position, target.position, Color.yellow);
                    }
                }
            }

            // Drag proportional to velocity is subtracted, then speed is updated before position,
            // so the position step uses the new speed.
            accel -= speed * friction;
            speed += accel * Time.smoothDeltaTime;
            position += speed * Time.smoothDeltaTime;

            LimitPosition();

            transform.position = position;

            if (centerTarget == null)
            {
                // Within 1/16 unit of home, or once the timeout passes, the gem snaps to its start
                // and disables this component, which ends the animation.
                isInRelaxedPosition = ((Vector2)transform.localPosition - startPosition).magnitude < 0.0625f;
                if (isInRelaxedPosition || Time.time - relaxStartTimestamp > maxTimeToRelax)
                {
                    transform.localPosition = startPosition;
                    if (disableLineRenderers)
                        trailRenderer.enabled = false;
                    enabled = false;
                }
            }

        }
    }

    void LimitPosition()
    {
        if (centerTarget != null)
        {
			// The offset from the center is clamped to maxRadius, so the gem never leaves that
			// circle while it orbits.
			position = Vector2.ClampMagnitude(position - (Vector2)centerTarget.position, maxRadius) + (Vector2)centerTarget.position;
		}
    } 

    void Activate_()
	{
        MoveToCollectPosition();
	}

    [Button("MoveToRelaxedPosition")]
    public void MoveToCollectPosition()
    {
        // Starts the relax timeout. Each call sets friction to 1 and doubles pullToCenter, so
        // repeated calls keep strengthening the pull.
        relaxStartTimestamp = Time.time;
        centerTarget = null;
        friction = 1;     
        pullToCenter *= 2f;
    }

	private void OnDrawGizmos()
	{
        if (centerTarget!=null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(centerTarget.position, maxRadius);            
        }
	}
}
