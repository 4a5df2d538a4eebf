/*
 * Multi-hop jump attack: OnStart picks a path of points and appends one arc per point to a single
 * sequence, calling GoToRelax when it completes. Each arc moves x linearly for jumpTime while two
 * joined y tweens rise to the point's y plus height and fall back. The jump hazard is active only
 * during the fall. Each landing plays effects, shakes the camera and waits delayBetweenJumps
 * before the next hop.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using Atto;
using Sirenix.OdinInspector;
using Com.LuisPedroFonseca.ProCamera2D;

[Serializable]
public class Jump_Attack_DarkestMinionState : Attack_DarkestMinionState
{
    [SerializeField] float height = 4.0f;
    [SerializeField] JumpPath[] paths;
    [SerializeField] float jumpTime = 1.0f;
    [SerializeField] float delayBetweenJumps = 0.5f;

    [SerializeField, Range(0.0f, 1.0f)] float maxHeightPoint = 0.8f;
    [SerializeField] ShakePreset shakePreset;

    [SerializeField] ParticleSystem landingParticles;
    [SerializeField] AudioSource landingSound;

    Sequence sequence;

    protected override void OnInit()
    {
        this.state = DarkestMinionStates.Jump;
    }

    protected override void OnStart()
    {
        sequence = DOTween.Sequence();

        var riseTime = jumpTime * maxHeightPoint;
        // Skips any path that ends at the nearest waypoint, so the minion lands somewhere else;
        // among the rest, the first in array order wins.
        var path = paths.First(elem => elem.path[elem.path.Length - 1].position != darkestMinionInstance.GetNearestWayPoint()).path;
        if (path != null)
        {
            for (int i = 0; i < path.Length; i++)
            {
                sequence.AppendCallback(() =>
                {
                    darkestMinionInstance.ActivateHurtBox(false);
                })
                .Append(transform.DOMoveX(path[i].position.x, jumpTime).SetEase(Ease.Linear))
                .Join(transform.DOMoveY(path[i].position.y + height, riseTime).SetEase(Ease.OutQuad))
                .Join(transform.DOMoveY(path[i].position.y, jumpTime - riseTime).OnStart(() => darkestMinionInstance.ActivateHazard(DarkestMinion.Hazards.Jump, true))
                .OnComplete(()=>
                { 
                    darkestMinionInstance.ActivateHazard(DarkestMinion.Hazards.Jump, false);

                    landingParticles.Play();
                    landingSound.Play();
                }).SetEase(Ease.InQuad).SetDelay(riseTime))
                .AppendCallback(() => Core.Get<IEventService>().Trigger(new E_CameraShake() { shakePreset = shakePreset }))
                .AppendInterval(delayBetweenJumps);
            }

            sequence.OnComplete(()=>GoToRelax());
        }
        else
        {
            Debug.LogWarning("Warning path not found jump move");

            GoToRelax();
        }

    }

    protected override void OnDrawGizmo(Transform transform)
    {
        if (paths != null && paths.Length > 1)
        {
            Gizmos.color = Color.white;

            if (paths != null)
            {
                foreach (var item in paths)
                {
                    if (item != null)
                    {
                        for (int i = 0; i < item.path.Length - 1; i++)
                        {
                            var pos = item.path[i];

                            if (pos != null)
                            { 
                                // Draws one marker per hop at height above the hop's starting
                                // point, with x set maxHeightPoint of the way to the next point
                                // because x moves linearly, e.g. x 0 to 10 at 0.8 gives 8.
                                Gizmos.DrawWireSphere(new Vector2(Mathf.Lerp(pos.position.x, item.path[i + 1].position.x, maxHeightPoint), pos.position.y + height), 0.1f);
                            }
                        }
                    }
                }
            }
        }
    }

    protected override void OnStop()
    {
        sequence?.Kill();
    }

    protected override void OnUpdate()
    {

    }

    [Serializable]
    private class JumpPath
    {
        public Transform[] path;
    }

}
