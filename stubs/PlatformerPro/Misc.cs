// Stand-in for PlatformerPro's platforms, touch controls and TimeManager.
using UnityEngine;

namespace PlatformerPro
{
    /// <summary>Once activated, moves up by speed (down if negative) until it has travelled topOffset.</summary>
    public class UpAndDownPlatform : MonoBehaviour
    {
        public float speed = 1, topOffset = 1;
        float travelled = -1;

        public bool Activate(Character character)
        {
            travelled = 0;
            return true;
        }

        void Update()
        {
            if (travelled < 0) return;
            float step = Mathf.Min(Mathf.Abs(speed) * Time.deltaTime, topOffset - travelled);
            transform.position += Vector3.up * Mathf.Sign(speed) * step;
            travelled += step;
            if (travelled >= topOffset) travelled = -1;
        }
    }

    public class TouchButton : MonoBehaviour
    {
        protected virtual void Pressed() { }
        protected virtual void Released() { }
    }

    public class TwoButtonTouchAxis : MonoBehaviour
    {
        public float Value;
    }

    /// <summary>Pause stops PlatformerPro characters (not Time.timeScale).</summary>
    public class TimeManager : MonoBehaviour
    {
        static TimeManager instance;
        bool paused;

        public static TimeManager Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("TimeManager").AddComponent<TimeManager>();
                return instance;
            }
        }

        internal static bool IsPaused => instance != null && instance.paused;

        public void Pause() => paused = true;

        public void UnPause() => paused = false;
    }
}
