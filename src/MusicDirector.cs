/*
 * Plays music as a singleton on one AudioSource with a low pass filter, and static calls forward
 * to the instance or are ignored without one. A switch fades the current track out, waits, then
 * starts the new clip. Update then skips the intro before loopAt on every pass after the first.
 * Each new fade first completes the previous one, so music tweens never overlap.
 */
using DG.Tweening;
using UnityEngine;

public class MusicDirector : MonoBehaviour
{
    public static MusicDirector instance;
    AudioSource musicSource;
    AudioLowPassFilter lowPassFilter;
    [SerializeField] float fadeTime = 0.35f;
    [SerializeField] float lowPasssFadeTime = 0.35f;
    [SerializeField] float lowPasssCutoffFrequency = 600f;
    float loopAt;
    bool firstLoop;
    Sequence musicFade;
    Tweener lowPassFade;
    readonly static float MaxCutoffFrequency = 22000f;

    public static string CurrentClipName { get; private set; }

    private void Awake()
    {
        instance = this;
        musicSource = GetComponent<AudioSource>();
        lowPassFilter = GetComponent<AudioLowPassFilter>();
        // A cutoff of 22000 Hz leaves the sound unfiltered until LowPassFilter is called.
        lowPassFilter.cutoffFrequency = MaxCutoffFrequency;
    }

    [SerializeField] bool debugTimes = true;

    private void Update()
    {
        if (debugTimes)
            Debug.Log(musicSource.time);
        // After the source wraps back to the start, time falls below loopAt and is jumped forward.
        // For example, with loopAt 12 the clip plays from 0 to the end once, then from 12 to the
        // end on every later pass.
        if (loopAt > 0 && !firstLoop && musicSource.time < loopAt)
        {
            musicSource.time = loopAt;
            return;
        }
        // Clearing firstLoop once playback passes loopAt is what arms the jump above.
        if (loopAt > 0 && firstLoop && musicSource.time > loopAt)
        {
            firstLoop = false;
        }
    }

    public static void SwitchMusic(AudioClip clip, float loopAt = 0, float fadeoutTime = -1)
    {
        instance?._SwitchMusic(clip, loopAt, fadeoutTime);
    }

    public static void StopMusic(float fadeoutTime = -1)
    {
        instance?._StopMusic(fadeoutTime);
    }

    public static void LowPassFilter(bool activate = true)
    {
        instance?._LowPassFilter(activate);
    }

    private void _LowPassFilter(bool activate)
    {
        CompleteIfActive(lowPassFade);
        lowPassFade = lowPassFilter?.DOCutoffFrequency(activate ? lowPasssCutoffFrequency : MaxCutoffFrequency, lowPasssFadeTime).SetUpdate(true);
    }

    private void _StopMusic(float fadeoutTime)
    {
        CompleteIfActive(musicFade);
        SetCurrentClip(null);
        // With no fadeoutTime given, the fade takes 71% of fadeTime. The clip is faded to zero
        // volume rather than stopped, and CurrentClipName becomes empty.
        float realFadeTime = fadeoutTime < 0 ? fadeTime * 0.71f : fadeoutTime;
        musicFade = DOTween.Sequence().Append(musicSource.DOFade(0, realFadeTime));
    }

    private void _SwitchMusic(AudioClip clip, float loopAt, float fadeoutTime)
    {
        CompleteIfActive(musicFade);
        SetCurrentClip(clip);
        // The default timing splits fadeTime 71/29 between fading and silence, so 0.35 gives about
        // 0.2485 s of fade and 0.1015 s of wait.
        float realFadeTime = fadeoutTime < 0 ? fadeTime * 0.71f : fadeoutTime;
        // SetUpdate(true) runs the sequence on unscaled time, so it continues while the time scale
        // is 0.
        musicFade = 
            DOTween.Sequence().Append(musicSource.DOFade(0, realFadeTime)).AppendInterval(fadeTime * 0.29f).AppendCallback(() =>
            {
                musicSource.clip = clip;
                Play(clip);
                // A negative loopAt turns looping off while the stored value is clamped to 0, so
                // Update never jumps. A loopAt of 0 loops the whole clip.
                this.loopAt = Mathf.Max(0, loopAt);
                firstLoop = true;
                musicSource.volume = 1;
                musicSource.time = 0f;
                musicSource.loop = loopAt >= 0;
            }).SetUpdate(true);
    }

    void Play(AudioClip clip)
    {
        if (clip == null)
        {
            musicSource.Stop();
        }
        else
        {
            musicSource.Play();
        }
    }

    private static void SetCurrentClip(AudioClip clip)
    {
        CurrentClipName = clip != null ? clip.name : "";
    }

    void CompleteIfActive(Tween tween)
    {
        if (tween != null && tween.IsActive())
        {
            // Completing with callbacks means a pending switch still assigns and starts its clip
            // before the newer fade begins.
            tween.Complete(true);
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
}
