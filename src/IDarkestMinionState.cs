/*
 * Contract for one state of a minion state machine: it registers itself, reports its state id and
 * draws gizmos.
 */
using Atto;
using UnityEngine;

public interface IDarkestMinionState
{
    void DrawGizmo(Transform transform);
    void RegisterState(
        StateMachine<DarkestMinionStates> stateMachine,
        DarkestMinion darkestMinion);
    DarkestMinionStates GetState();
}
