/*
 * Idle pause between attacks, timed by a chronometer restarted on each entry. The minion turns to
 * the center once at timeBeforeFlip of relaxingTime, e.g. 0.5 of 3 s is 1.5 s. Each update after
 * relaxingTime calls SetNextAttack.
 */
using DG.Tweening;
using System;
using UnityEngine;

[Serializable]
public class Relax_DarkestMinionState : DarkestMinionStateBase
{
	[SerializeField] float relaxingTime = 3.0f;
	[SerializeField, Range(0.0f, 1.0f)] float timeBeforeFlip = 0.5f;

	float calculatedFlip;
	bool flipped;

	Chronometer chronometer;

	protected override void Init()
	{
		this.state = DarkestMinionStates.Relax;
		chronometer = new Chronometer(false, true);
	}

	protected override void OnStart()
	{
		calculatedFlip = relaxingTime * timeBeforeFlip;
		flipped = false;
		chronometer.Start(0.0f);
	}

	protected override void OnUpdate()
	{
		if (!flipped && chronometer.Passed(calculatedFlip))
		{
			darkestMinionInstance.LookAtCenter();
			flipped = true;
		}

		if(chronometer.Passed(relaxingTime))
		{
			darkestMinionInstance.SetNextAttack();
		}
	}

    protected override void OnStop()
    {
		
	}

    protected override void OnDrawGizmo(Transform transform)
    {
		
    }
}
