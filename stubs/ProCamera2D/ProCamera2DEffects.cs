// Stand-in for ProCamera2D's shake, transition and letterbox extensions: each finishes after its duration in unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ShakePreset : ScriptableObject
    {
        public float Duration = 0.5f;
    }

    /// <summary>A shake lasts its preset's Duration, then calls OnShakeCompleted.</summary>
    public class ProCamera2DShake : MonoBehaviour
    {
        public List<ShakePreset> ShakePresets = new List<ShakePreset>();
        public Action OnShakeCompleted;
        float left = -1;

        public void Shake(ShakePreset preset) => left = preset != null ? preset.Duration : 0.5f;

        public void Shake(int presetIndex) =>
            Shake(presetIndex >= 0 && presetIndex < ShakePresets.Count ? ShakePresets[presetIndex] : null);

        public void StopShaking() => left = -1;

        protected void Update()
        {
            if (left < 0 || (left -= Time.unscaledDeltaTime) > 0) return;
            left = -1;
            OnShakeCompleted?.Invoke();
        }
    }

    /// <summary>Enter and exit fades each call their Ended callback after their duration.</summary>
    public class ProCamera2DTransitionsFX : MonoBehaviour
    {
        public float DurationEnter = 0.5f, DurationExit = 0.5f;
        public Action OnTransitionEnterEnded, OnTransitionExitEnded;
        float enterLeft = -1, exitLeft = -1;

        public void TransitionEnter() => enterLeft = DurationEnter;

        public void TransitionExit() => exitLeft = DurationExit;

        protected void Update()
        {
            float dt = Time.unscaledDeltaTime;
            if (enterLeft >= 0 && (enterLeft -= dt) <= 0) { enterLeft = -1; OnTransitionEnterEnded?.Invoke(); }
            if (exitLeft >= 0 && (exitLeft -= dt) <= 0) { exitLeft = -1; OnTransitionExitEnded?.Invoke(); }
        }
    }

    /// <summary>Bars of size Amount (0..0.5 of the screen), moved linearly by TweenTo.</summary>
    public class ProCamera2DLetterbox : MonoBehaviour
    {
        public float Amount;
        float target, speed;

        public void TweenTo(float targetAmount, float duration)
        {
            target = targetAmount;
            speed = duration > 0 ? Mathf.Abs(target - Amount) / duration : float.MaxValue;
            if (duration <= 0) Amount = target;
        }

        protected void Update()
        {
            if (Amount != target) Amount = Mathf.MoveTowards(Amount, target, speed * Time.unscaledDeltaTime);
        }
    }
}
