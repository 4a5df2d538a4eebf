/*
 * Common shell for the minion's states: RegisterState hands the subclass hooks to the state
 * machine under the serialized state, stores the owning minion, then calls Init.
 */
using System;
using Atto;
using UnityEngine;

[Serializable]
public abstract class DarkestMinionStateBase : IDarkestMinionState
{
	[SerializeField] protected DarkestMinionStates state;
	protected DarkestMinion darkestMinionInstance;

	protected abstract void Init();
	protected abstract void OnStart();
	protected abstract void OnStop();
	protected abstract void OnUpdate();
	protected abstract void OnDrawGizmo(Transform transform);

	public void RegisterState(StateMachine<DarkestMinionStates> stateMachine, DarkestMinion darkestMinion)
	{
		stateMachine.AddState(state, OnStart, OnUpdate, OnStop);
		this.darkestMinionInstance = darkestMinion;
		// Init comes last so subclasses can already read darkestMinionInstance in it.
		Init();
	}

    public DarkestMinionStates GetState()
    {
		return state;
    }

    public void DrawGizmo(Transform transform)
    {
		OnDrawGizmo(transform);
    }
}
