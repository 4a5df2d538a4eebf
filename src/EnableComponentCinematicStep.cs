/*
 * Enables or disables every listed Behaviour in one pass and finishes immediately.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class EnableComponentCinematicStep : CinematicStepBase
{
	public enum ComponentAction { 		
		Undefined = 0,
		Enable = 1,
        Disable = 2
    }

	[SerializeField]
	private ComponentAction action;

	[SerializeField]
	private Behaviour[] componentsToToggle;

	public override bool IsDone()
	{
		return true;
	}

	public override void RunStep(CinematicManager manager)
	{
		foreach(var behaviour in componentsToToggle)
		{
			// Undefined matches neither case, so the components are left as they are.
			switch(action)
			{
				case ComponentAction.Enable:
					behaviour.enabled = true;
					break;

				case ComponentAction.Disable:
					behaviour.enabled = false;
					break;
			}
		}
	}
}
