/*
 * Spikes that turn toward the hero and fly at him. A single DOTween sequence does the rotation and
 * the move. The hero's isSuperLonk state decides what is appended next: either the spikes break
 * with a camera shake and input returns, or the hero is killed and the spike ending loads.
 */
using UnityEngine;
using DG.Tweening;
using Atto;

public class TrollSpikes : MonoBehaviour
{
    public GameObject                       sprites;
    public ManualBraker                     brokenSprites;
    public GameObject                       bloodParticles;
    public Com.LuisPedroFonseca.ProCamera2D.ShakePreset spikesBrokenShakePreset;

    void Activate_()
    {
        Hero.instance.InputState = HeroInputState.Disabled;

        // The direction points from the hero to the spikes.
        var direction       = transform.position - Hero.instance.transform.position;
        // Vector3.Angle is unsigned, from 0 to 180, so the rotation falls between -90 and 90. When
        // the spikes are straight above the hero, the angle is 90 and the rotation is 0.
        var angle           = Vector3.Angle(Vector3.right, direction) - 90;
        var sequence        = DOTween.Sequence();

        sequence.Append(transform.DORotate(Vector3.forward * angle, 0.5f).SetEase(Ease.InOutBack));
        // The move aims at the hero's position as it is when Activate_ runs. Later movement of the
        // hero is not followed.
        sequence.Append(transform.DOMove(Hero.instance.transform.position, 0.5f).SetEase(Ease.InBack));

        // Only one branch appends its steps, and they play after the flight.
        if (Hero.instance.isSuperLonk)
        {
            GetSpikesBroken(sequence);
        }
        else
        {
            KillLonk(sequence);
        }
    }

    void GetSpikesBroken(Sequence sequence)
    {
        sequence.AppendCallback(() =>
        {
            Hero.instance.InputState = HeroInputState.Enabled;
            sprites.SetActive(false);
            // The broken pieces' parent is switched on before the break is triggered.
            brokenSprites.transform.parent.gameObject.SetActive(true);
            brokenSprites.TriggerBrake();
            Core.Get<IEventService>().Trigger(new E_CameraShake(){shakePreset = spikesBrokenShakePreset});
        });
    }

    void KillLonk(Sequence sequence)
    {
        sequence.AppendCallback(() =>
        {
            Instantiate(bloodParticles, Hero.instance.transform.position, Quaternion.identity);
            Hero.instance.gameObject.SetActive(false);
        });
        // Waits 1.5 seconds before the ending loads, so the blood effect can be seen.
        sequence.AppendInterval(1.5f);
        sequence.AppendCallback(() =>
        {
            GameplayDirector.LoadEnding(EndingTypes.TriggerTrollSpikes, 0.5f);
        });
    }

}
