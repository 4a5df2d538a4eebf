/*
 * Inspector tool that steps an AudioSource through a scale on each Play press. The table holds
 * semitone offsets, and pitch = basePitch × 1.0594631^offset.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class PitchTester : MonoBehaviour
{
    private int currentPitchIndex = 0;
    public float basePitch = 1;
    public int[] indexToNote = { 0, 2, 4, 5, 7, 9, 11, 12 };
    const float semitone = 1.0594631f;

    private AudioSource audioSource;

    private float GetCurrentPitch(int noteIndex)
    {
        // E.g. index 4 gives offset 7, and 1.0594631^7 ≈ 1.498.
        return Mathf.Pow(semitone, indexToNote[noteIndex]);
    }

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    [Button("Play")]
    public void PlayPitch()
    {
        audioSource.Play();
        audioSource.pitch = basePitch * GetCurrentPitch(currentPitchIndex);
        currentPitchIndex++;
        // Wraps after the last entry, so with 8 notes the ninth press plays index 0 again.
        currentPitchIndex %= indexToNote.Length;
    }

    [Button("Reset")]
    public void ResetPitch()
    {
        GetComponent<AudioSource>().pitch = 1;
        currentPitchIndex = 0;
    }
}
