/*
 * Starts a sound and finishes immediately; the sound keeps playing after the step ends.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class PlaySoundCinematicStep : CinematicStepBase
{
    [SerializeField] private AudioSource sound;

    public override bool IsDone() => true;
    public override void RunStep(CinematicManager manager)
    {
        sound.Play();
    }
}
