/*
 * Plays an audio source once and treats the step as done when it stops playing. A skip stops it
 * early.
 */
using DG.Tweening;
using UnityEngine;

public class PlayMusicCinematicStep : CinematicStepBase
{

    [SerializeField]
    private AudioSource audioSource;

    public override bool IsDone()
    {
        return !audioSource.isPlaying;
    }

    public override void RunStep(CinematicManager manager)
    {
        // Looping is turned off here, otherwise isPlaying would never turn false and IsDone would
        // never be true.
        audioSource.loop = false;
        audioSource.Play();
    }

    public override void EndStep(CinematicManager manager)
    {
        if (manager.Skipped)
        {
            audioSource.Stop();
        }
    }
}
