/*
 * Stops the music through MusicDirector when Activate_ is called, fading it out over timeToFade
 * seconds.
 */
using UnityEngine;

public class FadeoutMusic : MonoBehaviour
{
    public float timeToFade = 3;

    void Activate_()
    {
        MusicDirector.StopMusic(timeToFade);
    }
}
