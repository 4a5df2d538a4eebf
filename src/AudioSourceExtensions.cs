/*
 * Plays an audio source at a random pitch, by default within five percent of normal.
 */
using UnityEngine;

public static class AudioSourceExtensions
{
    public static void PlayRandomPitch(this AudioSource audioSource, float min=.95f, float max=1.05f)
    {
        audioSource.pitch = UnityEngine.Random.Range(min, max);
        audioSource.Play();
    }

}
