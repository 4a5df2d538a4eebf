/*
 * Knock-back state for the minion. On entry it turns off all hazards, hides the minion behind a
 * physics dummy launched at angleDirection, plays particles and sound, and freezes Time.timeScale
 * for timeStopOnCollision real seconds. Once the chronometer reaches timeDamaged, the minion is
 * moved to the dummy's x at default height and shown again. It is then tweened to the nearest
 * waypoint before the next attack is chosen. Subclasses change this flow by overriding
 * OnTimeStopExit and AfterDummyDestroyed.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using UnityEngine;

[Serializable]
public class Damage_DarkestMinionState : DarkestMinionStateBase
{
	[SerializeField] float timeStopOnCollision = 0.2f;
	[SerializeField] float timeDamaged = 2.0f;
	[SerializeField] float returnToNearestPointSpeed = 10.0f;
	[SerializeField] float force = 10000.0f;
	[SerializeField, Range(0.0f, 90f)] float angleDirection = 60.0f;
	[SerializeField] Rigidbody2D dummyBouncer;

	[SerializeField] protected ParticleSystem particles;
	[SerializeField] protected AudioSource sound;
	
	Transform transform;
	Chronometer chronometer;
	/// <summary>
	/// Guards the once-per-entry hand-back from dummy to minion, and is reset in OnStart.
	/// </summary>
	bool timePassed;

	protected override void Init()
	{
		chronometer = new Chronometer(false, true);
		transform = darkestMinionInstance.transform;
	}

	protected override void OnStart()
	{
		timePassed = false;
		
		darkestMinionInstance.DeactivateAllHazards();

		PlaceDummy();
		ShowFX();

		Time.timeScale = 0.0f;

		// SetUpdate(true) runs this tween on unscaled time; with timeScale at 0 a scaled tween
		// would never reach its callback and the game would stay frozen.
		DOTween.Sequence().InsertCallback(timeStopOnCollision, () => 
		{
			OnTimeStopExit();

		}).SetUpdate(true);

		chronometer.Start(0.0f);
	}

    protected virtual void OnTimeStopExit()
    {
		Time.timeScale = 1.0f;
    }

    protected void ShowFX()
    {
		particles.Play();
        sound.Play();
    }

    protected override void OnUpdate() 
	{
		if (chronometer.Passed(timeDamaged) && timePassed == false)
		{
			DestroyDummy();
			AfterDummyDestroyed();
			timePassed = true;
		}
	}

	protected void PlaceDummy()
	{
		darkestMinionInstance.SetVisible(false);
		dummyBouncer.gameObject.SetActive(true);
		dummyBouncer.transform.position = darkestMinionInstance.GetAnimationBehaviour().transform.position;
		// Launch vector: angleDirection rotates force off the +x axis, e.g. 10000 at 60 degrees
		// gives about (5000, 8660), and its x is negated when the minion's distance to the hero's
		// x is positive.
		dummyBouncer.AddForce(SetVectorDirection(GetRotatedVector(force, angleDirection)));
	}

    private Vector2 SetVectorDirection(Vector3 vector)
    {
		return darkestMinionInstance.GetDistance(darkestMinionInstance.GetHeroX()) > 0.0f ? FlipX(vector) : vector;
    }

	private Vector3 FlipX(Vector3 vector)
    {
		return new Vector3(-vector.x, vector.y, vector.z);
    }

	protected virtual void AfterDummyDestroyed()
	{
		GoToNearestPoint().OnComplete(()=> 
		{ 
			darkestMinionInstance.LookAtCenter();
			darkestMinionInstance.SetNextAttack();
		});
	}

	private Tweener GoToNearestPoint()
	{
		var point = darkestMinionInstance.GetNearestWayPoint();
		darkestMinionInstance.ActivateHurtBox(false);
		darkestMinionInstance.LookAt(point.x);

		// SetSpeedBased makes returnToNearestPointSpeed units per second, so the return takes
		// longer the farther away the waypoint is.
		return transform.DOMove(point, returnToNearestPointSpeed).SetSpeedBased();
	}

	private void DestroyDummy()
	{
		transform.position = new Vector3(dummyBouncer.transform.position.x, darkestMinionInstance.GetDefaultHeight(), transform.position.z);
		darkestMinionInstance.SetVisible(true);
		dummyBouncer.gameObject.SetActive(false);
	}

	protected override void OnStop()
	{
		// Killing the return tween without completing it keeps its OnComplete from choosing an
		// attack after this state has been left.
		transform.DOKill();
	}

	protected override void OnDrawGizmo(Transform transform)
	{
		Gizmos.color = Color.red;
		var position = transform.position + GetRotatedVector(1.0f, angleDirection);
		Gizmos.DrawWireSphere(position, 0.1f);
		Gizmos.DrawLine(transform.position, position);
	}

	private Vector3 GetRotatedVector(float distance, float angle)
	{
		return Quaternion.Euler(Vector3.forward * angle) * Vector3.right * distance;
	}
}
