/*
 * Plays the hero's environment particle systems in response to E_ParticleFX events. Each event
 * also adds or removes its type in a set of active types. Footstep blood emits only while Blood is
 * in that set. Water and lava systems are started or stopped directly, and inLava runs only while
 * the hero's isSuperLonk flag is true.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffects : MonoBehaviour
{
    #region VARIABLES
    [Title("Water particles")]
    public ParticleSystem splashWater;
    public ParticleSystem inWater;

    [Title("Footstep blood particles")]
    [DrawWithUnity]
    public List<ParticleSystem> bloodSplatParticles = new List<ParticleSystem>();

    [Title("Lava particles")]
    public ParticleSystem splashLava;
    public ParticleSystem inLava;

    /// <summary>
    /// A set, so repeated enable events for one type do not stack; one disable event removes the
    /// type however many enables came before.
    /// </summary>
    private HashSet<ParticlesType> particlesActivated;
    private Hero Hero => Hero.instance;
    private IEventService eventService;
    #endregion

    private void Awake()
    {
        // Created in Awake, before the Start subscription, so the handler always has a set.
        particlesActivated = new HashSet<ParticlesType>();
        eventService = Atto.Core.Get<IEventService>();
    }

    void Start()
    {
        eventService.Suscribe<E_ParticleFX>(gameObject, ParticlesEventHandler);
    }

    /// <summary>
    /// Emits a single particle on every blood system per call, for footstep hits.
    /// </summary>
    public void PlayFootstepBloodParticles()
    {
        if (particlesActivated.Contains(ParticlesType.Blood))
        {
            foreach (var bloodParticlesSplats in bloodSplatParticles)
            {
                bloodParticlesSplats.Emit(1);
            }
        }
    }

    private void ParticlesEventHandler(E_ParticleFX pfxEvent)
    {
        // Recorded for every type, including Blood, which has no case below and only gates the
        // footstep emission.
        SetParticles(pfxEvent.type, pfxEvent.play);

        switch (pfxEvent.type)
        {
            case ParticlesType.SplashWater:
                PlayParticles(splashWater, pfxEvent.play);
                break;

            case ParticlesType.InWater:
                PlayParticles(inWater, pfxEvent.play);
                break;

            case ParticlesType.SplashLava:
                PlayParticles(splashLava, pfxEvent.play);
                break;

            case ParticlesType.InLava:
                // A stop event is also ignored when the flag is false, so inLava keeps playing if
                // the flag changes between start and stop.
                if (Hero.instance.isSuperLonk)
                    PlayParticles(inLava, pfxEvent.play);
                break;
        }
    }

    private void SetParticles(ParticlesType type, bool activated)
    {
        if (activated)
        {
            particlesActivated.Add(type);
        }
        else
        {
            particlesActivated.Remove(type);
        }
    }

    private void PlayParticles(List<ParticleSystem> particleSystems, bool play = true)
    {
        foreach (var ps in particleSystems)
        {
            PlayParticles(ps, play);
        }
    }

    private void PlayParticles(ParticleSystem particleSystem, bool play = true)
    {
        if (play)
        {
            particleSystem.Play();
        }
        else
        {
            particleSystem.Stop();
        }
    }
}
