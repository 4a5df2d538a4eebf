/// <summary>
/// Particle kinds with Undefined first, covering blood, water and lava effects.
/// </summary>
public enum ParticlesType
{
    Undefined,
    Blood,
    SplashWater,
    InWater,
    SplashLava,
    InLava
}
