/*
 * Sends an E_ParticleFX event per listed type when a collider enters this trigger, and the
 * matching stop events when it leaves; ParticleEffects consumes them.
 */
using Atto;
using System.Collections.Generic;
using UnityEngine;

public class ParticlesArea : TriggerArea
{
    public List<ParticlesType> particlesToActivate;

    private IEventService eventService;

    private void Awake()
    {
        eventService = Core.Get<IEventService>();
    }

    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        // No Hero check here, so any collider the base class reports also starts the effects.
        SendEvent(true);
    }

    protected override void OnTriggerExitAction(Collider2D collider)
    {
        SendEvent(false);
    }

    private void SendEvent(bool play)
    {
        // Example: with SplashWater and InWater listed, entering sends two events with play true
        // and leaving sends the same two with play false.
        foreach (ParticlesType p in particlesToActivate)
        {
            eventService.Trigger(new E_ParticleFX() { type = p, play = play });
        }
    }
}
