/*
 * Opens a door in proportion to the weight the hero carries onto a pressure switch. While the hero
 * stays in the trigger, it is parented to the switch and one linear tween moves both switch and
 * door; stepping off sends both back to their start positions and invokes OnDoorClose. At full
 * weight the finished tween latches the door open, and Activate_ then slams it shut and loads an
 * ending.
 */
using DG.Tweening;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Events;

public class BigDoorSwitch : MonoBehaviour
{
    Hero hero;

    public Transform switchTransform;
    public Transform doorTransform;

    bool pushAvailable = true;
    /// <summary>
    /// Weight of the current push; it scales the release time and is reset to 5 after every
    /// release.
    /// </summary>
    float lastWeight = 5;
    float requiredWeight = 5;

    public float maxSwitchDisplacement = 0.8f;
    public float maxDoorDisplacement = 4f;

    public float pushTimeFactor = 2f;
    public float releaseTimeFactor = 0.5f;

    Tweener switchTweener;
    Tweener doorTweener;

    Vector3 doorStartPosition;
    Vector3 switchStartPosition;

    public AudioSource doorOpening;
    public AudioSource doorClosing;

    [SerializeField]
    [DrawWithUnity]
    public UnityEvent OnDoorClose;

    private void Start()
    {
        doorStartPosition = doorTransform.position;
        switchStartPosition = switchTransform.position;
    }

    bool holdTheDoor = false;

    /// <summary>
    /// Clears the latch and blocks hero input before the quick close.
    /// </summary>
    void Activate_()
    {
        holdTheDoor = false;

        Hero.instance.InputState = HeroInputState.Blocked;

        QuickReleaseDoor();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        var stayingHero = collision.gameObject.GetComponent<Hero>();

        // Only the hero's own stay sets the hero riding the switch; other bodies leave it as is.
        if (stayingHero != null)
        {
            hero = stayingHero;
            hero.transform.parent = transform;

            // The hero weighs 1 plus 1 per item with weight, and carrying the Princess overrides
            // the total to 5, a full push; e.g. two weighted items give 3.
            var weight = 1;

            foreach (var i in hero.currentItems)
            {
                if (i.hasWeight) weight++;
            }

            foreach (var i in hero.currentItems)
            {
                if (i.ItemType == ItemTypes.Princess) weight = 5;
            }

            PushDoor(weight);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Only the hero stepping off releases the door. Once the door is latched open, stepping
        // off no longer closes it.
        if (hero != null && !holdTheDoor && collision.gameObject == hero.gameObject)
        {
            hero.transform.parent = null;
            hero = null;
            ReleaseDoor();
        }
    }

    void PushDoor(int weight)
    {
        // Only the first stay of a ride starts a push; later stays find pushAvailable false until
        // a release sets it again.
        if (pushAvailable && weight > 0)
        {
            doorOpening.Play();

            pushAvailable = false;
            lastWeight = weight;
            // Float division because requiredWeight is a float; weight 3 gives 0.6, so the switch
            // sinks 0.48 and the door rises 2.4 over 6 seconds at the default factors.
            float fraction = (weight / requiredWeight);

            // Killing earlier tweens keeps two moves from fighting over the same transform.
            switchTweener.Kill();
            doorTweener.Kill();

            switchTweener = switchTransform.DOMove(switchStartPosition + Vector3.down * fraction * maxSwitchDisplacement, weight * pushTimeFactor).SetEase(Ease.Linear);
            doorTweener = doorTransform.DOMove(doorStartPosition + Vector3.up * fraction * maxDoorDisplacement, weight * pushTimeFactor).SetEase(Ease.Linear);

            // Only a push reaching requiredWeight latches; a lighter push leaves the door partly
            // open until release.
            if (weight >= requiredWeight)
            {
                doorTweener.OnComplete(() =>
                {
                    switchTweener.Kill();
                    doorTweener.Kill();
                    holdTheDoor = true;
                });
            }
        }
    }

    void QuickReleaseDoor()
    {
        doorClosing.Play();
        doorOpening.Stop();

        switchTweener.Kill();
        doorTweener.Kill();

        // The door drops in a fixed 0.25 seconds, while the switch takes lastWeight times the
        // release factor.
        switchTweener = switchTransform.DOMove(switchStartPosition, lastWeight * releaseTimeFactor).SetEase(Ease.OutBounce);
        doorTweener = doorTransform.DOMove(doorStartPosition, 0.25f).SetEase(Ease.InExpo).OnComplete(() =>
        {
            OnDoorClose.Invoke();
            GameplayDirector.LoadEnding(EndingTypes.PrincessToDesertGate);
        });

        lastWeight = 5;
        pushAvailable = true;
    }

    void ReleaseDoor()
    {
        if (!pushAvailable)
        {
            doorClosing.Play();
            doorOpening.Stop();

            switchTweener.Kill();
            doorTweener.Kill();

            switchTweener = switchTransform.DOMove(switchStartPosition, lastWeight * releaseTimeFactor).SetEase(Ease.OutBounce);
            doorTweener = doorTransform.DOMove(doorStartPosition, lastWeight * releaseTimeFactor).SetEase(Ease.InExpo).OnComplete(() =>
            {
                OnDoorClose.Invoke();
            });

            lastWeight = 5;
            pushAvailable = true;
        }
    }
}
