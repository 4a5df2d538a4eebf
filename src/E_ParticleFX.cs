/// <summary>
/// Event data: a particle effect type and a play flag.
/// </summary>
public class E_ParticleFX
{
    public ParticlesType type;
    public bool play;
}
