/*
 * A door that rises one step at a time while its switch is held, up to 11.5 units. The number of
 * steps is limited by how many endings the player has unlocked. Each step is a separate tween, and
 * the raising flag blocks the next step until the current one finishes, so steps come at most once
 * per raisingStepTime. Close drops a door that is partly raised back to its start. Once the door
 * is fully raised, it stays open.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using Atto;

public class UltimateDoor : MonoBehaviour
{
    Vector3             startPosition;
    Vector3             finalPosition;
    /// <summary>
    /// A count of steps taken, from 0 up to unlockedEndings and never past maxAmount.
    /// </summary>
    int                 openAmount = 0;
    /// <summary>
    /// The number of steps for full height. The door can only reach full height when at least 99
    /// endings are unlocked.
    /// </summary>
    int                 maxAmount = 99;
    Tweener             tweener;
    bool                raising = false;
    bool                fullyRaised;
    int                 unlockedEndings;

    [SerializeField]
    [DrawWithUnity]
    public  UnityEvent  OnDoorClose;
    [SerializeField]
    [DrawWithUnity]
    public  UnityEvent  OnDoorOpened;

    public  AudioSource raisingAudioSource;
    public  float       delayBetweenSounds = 0.2f;
    public  float       raisingStepTime = 0.5f;

    public  bool        debugDestroy;

    #region UnityCallbacks

    // Start is called before the first frame update
    void Start()
    {
        startPosition       = transform.position;
        finalPosition       = startPosition + Vector3.up * 11.5f;
        // Read once at Start, so endings unlocked later do not raise the limit during this scene.
        unlockedEndings     = Core.Get<IProgressionService>().UnlockedEndingsCount;
    }

    #endregion

    #region Public

    public void OpenContinously()
    {
        if (raising == false && fullyRaised == false && openAmount < unlockedEndings)
        {
            openAmount++;

            // For example, openAmount 3 gives 3/99, about 0.03, which is about 0.35 units above
            // the start.
            var amountFactor    = (openAmount / (float)maxAmount);
            var targetPosition  = Vector3.Lerp(startPosition, finalPosition, amountFactor);

            tweener?.Kill();

            tweener = transform.DOMoveY(targetPosition.y, raisingStepTime)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // A step sound plays when none is playing, or when the current one has already
                // played for delayBetweenSounds seconds, so the clicks do not stack.
                if (raisingAudioSource.time >= delayBetweenSounds || raisingAudioSource.isPlaying == false)
                {
                    raisingAudioSource.Play();
                }
                raising = false;

                if (fullyRaised)
                {
                    OnDoorOpened.Invoke();
                }
            });
            raising       = true;

            if (openAmount >= maxAmount)
            {
                // Set as soon as the last step starts. OnDoorOpened fires when that step's tween
                // completes.
                fullyRaised = true;
            }
        }
    }

    public void Close()
    {
        if (fullyRaised == false && openAmount > 0)
        {
            // Cleared so that a raising step stopped partway by the kill below does not leave the
            // switch blocked.
            raising     = false;
            openAmount  = 0;

            tweener?.Kill();

            tweener = transform.DOMoveY(startPosition.y, 0.5f)
            .SetEase(Ease.InExpo)
            .OnComplete(() =>
            {
                OnDoorClose.Invoke();
            });
        }
    }

    #endregion
}
