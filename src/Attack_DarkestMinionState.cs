/*
 * Base for the minion's attack states. Init caches the minion's transform before handing off to
 * the subclass's OnInit, and GoToRelax returns the minion to its Relax state.
 */
using DG.Tweening;
using Sirenix.Serialization;
using UnityEngine;

[System.Serializable]
public abstract class Attack_DarkestMinionState : DarkestMinionStateBase
{
    protected Transform transform;

    protected override void Init()
    {
        transform = darkestMinionInstance.transform;
        // Runs after the transform is cached, so subclass setup can already use it.
        OnInit();
    }

    protected void GoToRelax()
    {
        darkestMinionInstance.SetOnRelax();
    }

    protected abstract void OnInit();
    protected abstract override void OnStart();
    protected abstract override void OnStop();
    protected abstract override void OnUpdate();

    protected abstract override void OnDrawGizmo(Transform transform);
}
