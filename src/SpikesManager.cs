/*
 * On Activate_, the children of both spike objects are switched on and the spikes close on a point
 * 4 units to the side where the hero stands. The hero's input is blocked, and after 0.5 seconds
 * the ending that matches that side is loaded.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

public class SpikesManager : MonoBehaviour
{
    public GameObject leftSpike;
    public GameObject rightSpike;

    private bool activated;

    void Activate_()
    {
        ActivateSpikesBody();
        // A hero to the right of this object gets RightCrush and WrongLever2; a hero at the same x
        // or to the left gets LeftCrush and WrongLever.
        if (Hero.instance.transform.position.x > transform.position.x)
        {
            RightCrush();
            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => { GameplayDirector.LoadEnding(EndingTypes.WrongLever2); });
        }
        else
        {
            LeftCrush();
            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => { GameplayDirector.LoadEnding(EndingTypes.WrongLever); });
        }
        Hero.instance.InputState = HeroInputState.Blocked;
    }


    void ActivateSpikesBody()
    {
        ActivateBody(leftSpike);
        ActivateBody(rightSpike);
    }

    /// <summary>
    /// Switches on every direct child; the spike object itself is left as it is.
    /// </summary>
    void ActivateBody(GameObject spikes)
    {
        foreach (Transform child in spikes.transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Odin's Button lets LeftCrush and RightCrush be run from the inspector.
    /// </summary>
    [Button]
    void LeftCrush()
    {
        Crush(transform.position.x - 4);
    }

    [Button]
    void RightCrush()
    {
        Crush(transform.position.x + 4);
    }

    /// <summary>
    /// Moves both spikes over 1 second so they stop 0.5 units either side of horizontalPosition.
    /// For example, with this object at x = 10, RightCrush sends the left spike to 13.5 and the
    /// right spike to 14.5.
    /// </summary>
    public void Crush(float horizontalPosition)
    {
        if (!activated)
        {
            leftSpike.transform.DOMoveX(horizontalPosition - 0.5f, 1).SetEase(Ease.OutCirc);
            rightSpike.transform.DOMoveX(horizontalPosition + 0.5f, 1).SetEase(Ease.OutCirc);
        }
    }
}
