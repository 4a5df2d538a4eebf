/*
 * Step that asks MusicDirector to switch to the clip, looping at loopAt, and reports done at once.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SwitchMusicCinematicStep : CinematicStepBase {
    [SerializeField] AudioClip clip;
    [SerializeField] float loopAt;
    public override bool IsDone() {
        return true;
    }

    public override void RunStep(CinematicManager manager) {
        MusicDirector.SwitchMusic(clip, loopAt);
    }
}
