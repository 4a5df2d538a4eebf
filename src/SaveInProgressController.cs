/*
 * Shows a save indicator. The static DisplaySaveInProgress turns on displaySaveSwitch, which is
 * built around DisplaySequence. That sequence plays the animation, fades the group in, waits a
 * random time, fades out and turns the switch off. Calls made before Start has set the instance
 * are ignored.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Sirenix.OdinInspector;

public class SaveInProgressController : MonoBehaviour
{

    public float minTimeToDisplayIcon = 1f;

    public float maxTimeToDisplayIcon = 3f;

    private CanvasGroup canvasGroup;

    private DOTweenAnimation fadeAnimation;

    private Animator animator;

    private static SaveInProgressController instance;

    private StateSwitch displaySaveSwitch;

    public void Start()
    {
        instance = this;
        animator = GetComponentInChildren<Animator>();
        fadeAnimation = GetComponent<DOTweenAnimation>();
        canvasGroup = GetComponent<CanvasGroup>();
        // This keeps the group hidden until the first fade-in.
        canvasGroup.alpha = 0;
        displaySaveSwitch = new StateSwitch(DisplaySequence);
    }

    [Button("Test")]
    private void DisplaySequence()
    {
        if (instance != null)
        {
            animator.Play("MinionEatingPizza");
            // Float Random.Range includes both ends, so the wait lasts between
            // minTimeToDisplayIcon and maxTimeToDisplayIcon seconds.
            DOTween.Sequence()
                .AppendCallback(() => {
                    fadeAnimation.DOPlayForward();
                })
                .AppendInterval(UnityEngine.Random.Range(minTimeToDisplayIcon , maxTimeToDisplayIcon))
                .AppendCallback(() => {
                    fadeAnimation.DOPlayBackwards();
                    displaySaveSwitch.TurnOff();
                });
        }
    }

    public static void DisplaySaveInProgress()
    {
        if (instance != null && instance.displaySaveSwitch !=  null)
        {
            instance.displaySaveSwitch.TurnOn();
        }
    }

}
