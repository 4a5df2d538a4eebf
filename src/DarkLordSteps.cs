/*
 * Step effects. StepOnePixelRight shifts the parent right by an eighth of a unit. StepShake raises
 * a camera shake event with the step preset and plays the step clip when one is set.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class DarkLordSteps : MonoBehaviour
{
    public AudioClip darkLordStepSound;

    public ShakePreset darkLordStepPreset;

    private AudioSource audioSource;

    private IEventService events;

    // Start is called before the first frame update
    void Start()
    {
        events = Atto.Core.Get<IEventService>();
        audioSource = GetComponent<AudioSource>();
    }

    public void StepOnePixelRight()
    {
        transform.parent.position += new Vector3((1f / 8f), 0f,0f);
    }

    public void StepShake()
    {
        events.Trigger(new E_CameraShake() { shakePreset = darkLordStepPreset });
        if (darkLordStepSound != null)
        {
            audioSource.clip = darkLordStepSound;
            audioSource.Play();
        }
    }
}
