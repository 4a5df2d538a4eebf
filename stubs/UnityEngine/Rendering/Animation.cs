// Stand-in for Unity's Animator and ParticleSystem: plain state, no animation or particles run.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetTrigger(string name) { }
        public void Play(string stateName) { }
    }

    public class ParticleSystem : Component
    {
        bool looping = true, emitting = true;
        float rate = 10f;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public void Play() { }
        public void Stop() { }
        public void Emit(int count) { }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            /// <summary>
            /// This always reads 5, Unity's default, and cannot be set, while Unity's follows the
            /// particle system's settings.
            /// </summary>
            public float duration => 5f;
            public bool loop { get => ps.looping; set => ps.looping = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emitting; set => ps.emitting = value; }
            public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value.constant; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
