/*
 * Invokes every configured delegate in array order when run, then reports itself finished straight
 * away.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

public class ActionDelegateCinematicStep : CinematicStepBase
{
	[SerializeField]
	private Action[] actionList;

	public override void RunStep(CinematicManager manager)
	{
		for(int i = 0; i < actionList.Length; i++)
		{
			actionList[i]();
		}
	}

	public override bool IsDone()
	{
		return true;
	}
}
