// Stand-in for DOTween Pro's components (DOTweenAnimation, DOTweenPath): MonoBehaviours that run the tween their fields describe.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Scale, Fade }

    /// <summary>Tweens its own object (Fade: its CanvasGroup, Graphic or SpriteRenderer) when played; the tween is kept to replay.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public float duration = 1, delay, endValueFloat;
        public Vector3 endValueV3;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative, isFrom, isIndependentUpdate;
        public UnityEvent onComplete = new UnityEvent();
        Tweener tween;

        Tweener Get()
        {
            if (tween != null && !tween.killed) return tween;
            var tr = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: tween = tr.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove: tween = tr.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: tween = tr.DOScale(endValueV3, duration); break;
                case DOTweenAnimationType.Fade:
                    var group = GetComponent<CanvasGroup>();
                    var graphic = GetComponent<Graphic>();
                    tween = group != null ? group.DOFade(endValueFloat, duration)
                        : graphic != null ? graphic.DOFade(endValueFloat, duration)
                        : GetComponent<SpriteRenderer>().DOFade(endValueFloat, duration);
                    break;
                default: tween = DOTween.To(() => 0f, x => { }, 1, duration); break;
            }
            tween.target = this;
            tween.autoKill = false;
            tween.paused = true;
            tween.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetRelative(isRelative).SetUpdate(isIndependentUpdate)
                .OnComplete(() => onComplete?.Invoke());
            if (isFrom) tween.From(isRelative);
            tween.Goto(0);
            return tween;
        }

        void Replay(bool play)
        {
            var t = Get();
            t.waited = 0;
            t.completed = t.backwards = false;
            t.Goto(0);
            t.paused = !play;
        }

        public void DOPlayForward() { var t = Get(); t.backwards = false; t.paused = t.completed; }
        public void DOPlayBackwards() { var t = Get(); t.backwards = true; t.paused = t.elapsed <= 0; }
        public void DORestart() => Replay(true);
        public void DORewind() => Replay(false);
        void OnDestroy() => tween.Kill();
    }

    /// <summary>Moves its object through the world-space waypoints `wps` when DOPlay is called; `easeCurve` is data for callers.</summary>
    public class DOTweenPath : MonoBehaviour
    {
        public float duration = 1, delay;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        public PathType pathType;
        public int loops = 1;
        public LoopType loopType;
        public List<Vector3> wps = new List<Vector3>();
        Tweener tween;

        /// <summary>
        /// This stub has no autoPlay either: nothing moves until DOPlay is called, while DOTween
        /// Pro's path component plays on start by default.
        /// </summary>
        public void DOPlay()
        {
            if (tween.IsActive()) { tween.paused = false; return; }
            tween = transform.DOPath(wps.ToArray(), duration, pathType).SetDelay(delay).SetLoops(loops, loopType).SetEase(easeType);
        }

        void OnDestroy() => tween.Kill();
    }
}
