/*
 * Switches the music director to its clip while something is in the trigger area and stops the
 * music on exit. The animation and particles run only while it plays. The playing flag keeps
 * repeated enters or exits from switching again.
 */
using UnityEngine;

public class Gramophone : TriggerArea
{
    bool playing;

    public Animator animator;
    public ParticleSystem particles;

    [SerializeField]
    AudioClip music;

    void Start()
    {
        // Freezes the animator and turns off emission until the first enter.
        HideFX();
    }

    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        // If there is no MusicDirector instance, nothing changes and playing stays false.
        if (!playing && MusicDirector.instance != null)
        {
            playing = true;
            DisplayFX();
            MusicDirector.SwitchMusic(music, 0);
        }
    }

    protected override void OnTriggerExitAction(Collider2D collider)
    {
        if (playing && MusicDirector.instance != null)
        {
            playing = false;
            HideFX();
            MusicDirector.StopMusic();
        }
    }
    void DisplayFX()
    {
        animator.speed = 1;
        var emission = particles.emission;
        emission.enabled = true;
    }
    void HideFX()
    {
        animator.speed = 0;
        var emission = particles.emission;
        emission.enabled = false;
    }
}
