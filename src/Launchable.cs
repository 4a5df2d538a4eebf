/*
 * Puts an object into a cannon and flies it out. PutInCannon hides the real object and shows a
 * dummy. It then appends tweens that move the dummy in front of the cannon, behind it, and into
 * it. Launch appends a CatmullRom path flight for the object and its trail. When the whole
 * sequence completes, the dummy is hidden and the real object shown. Both methods append to a
 * sequence the caller owns, so the caller's call order sets the order of steps. Subclasses supply
 * hide, show and path hooks for the hero and for a cannonball.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class HeroLaunchable : Launchable
{
    Hero hero;

    void Awake() {
        hero = GetComponent<Hero>();
    }

    public override void OnCannonFail() {
        // A failed shot loads the FaultyCannonShot ending after 0.5 s.
        GameplayDirector.LoadEnding(EndingTypes.FaultyCannonShot, 0.5f);
    }

    protected override void OnPathEnded() {
        // Hero input comes back when the flight path ends, before the sequence's own completion
        // shows the hero.
        hero.InputState = HeroInputState.Enabled;
        TilemapManager.EnableCovers(true, true);
    }

    protected override void OnPathStart() {
        TilemapManager.EnableCovers(false, false);
    }

    
    protected override void HideReal() {
        hero.Visible = false;
    }


    protected override void ShowReal() {
        hero.Visible = true;
    }
}


public class CannonballLaunchable : Launchable
{
    public override void OnCannonFail() {

    }

    protected override void HideReal() {
        // Hiding the cannonball in the cannon blocks the hero's input.
        Hero.instance.InputState = HeroInputState.Blocked;
    }

    protected override void OnPathStart() {

    }
    protected override void OnPathEnded() {

    }
    protected override void ShowReal() {

    }
}

public abstract class Launchable : MonoBehaviour {
    [SerializeField]
    GameObject dummy;

    protected abstract void HideReal();

    protected abstract void ShowReal();

    protected abstract void OnPathEnded();
    protected abstract void OnPathStart();

    public abstract void OnCannonFail();

    public bool Flying  { get; private set; }

    public event Action onTravelFinished;

    protected virtual void Start() {
        // Without a dummy the object stands in for itself; a separate dummy stays hidden until
        // used.
        if(dummy == null) {
            dummy = gameObject;
        }
        else {
            dummy.SetActive(false);
        }
    }

    public virtual void PutInCannon(Sequence sequence, Transform cannon) {
        // Runs immediately, not inside the sequence, so the swap to the dummy happens when this is
        // called.
        PutDummy();

        var entryPoint = cannon.position + Vector3.up * 0.5f;

        sequence.AppendCallback(() => {
            dummy.transform.localScale = Vector3.one;
        });
        sequence.AppendCallback(() => {
            dummy.GetComponent<SpriteRenderer>().sortingOrder = 4;
        });
        if (dummy.transform.childCount > 0) {
            sequence.AppendCallback(() => {
                dummy.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 3;
            });
        }

        // Example: a cannon at (0,0) facing right (1,0) gives entry (0,0.5) and this target
        // (0.75,1.25). Sorting 4 and 3 keep the dummy in front, and -3 and -4 then put it behind.
        // childCount is checked when the sequence is built.
        sequence.Append(dummy.transform.DOMove(entryPoint + (Vector3.up + cannon.transform.right) * 0.75f, 0.5f).SetEase(Ease.OutQuad));
        sequence.AppendCallback(() => {
            dummy.GetComponent<SpriteRenderer>().sortingOrder = -3;
        });
        if (dummy.transform.childCount > 0) {
            sequence.AppendCallback(() => {
                dummy.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = -4;
            });
        }
        sequence.Append(dummy.transform.DOMove(entryPoint, 0.5f).SetEase(Ease.InQuad));
        // Shrinks to half while dropping in, then goes to zero so the dummy vanishes inside the
        // cannon.
        sequence.Join(dummy.transform.DOScale(0.5f, 0.5f));
        sequence.AppendCallback(() => {
            dummy.transform.localScale = Vector3.zero;
        });
    }

    protected virtual void PutDummy() {
        dummy.transform.position = transform.position;
        dummy.gameObject.SetActive(true);
        HideReal();
    }

    public virtual void ResetScale() {
        dummy.transform.localScale = Vector3.one;
    }

    public virtual void Launch(Sequence sequence, Vector3[] pathPoints, float timeFlying, GameObject trail, AnimationCurve pathEaseCurve) {
        // Set when the flight is scheduled, and cleared when the path tween completes.
        Flying = true;
        trail.SetActive(true);
        // Launch
        sequence.Append(transform.DOPath(pathPoints, timeFlying, PathType.CatmullRom).SetEase(pathEaseCurve).OnStart(() => {
            OnPathStart();
        }).OnComplete(() => {
            Flying = false;
            onTravelFinished?.Invoke();
            OnPathEnded();
        }));
        // The trail follows the same points and curve, joined so it moves alongside the object.
        sequence.Join(trail.transform.DOPath(pathPoints, timeFlying, PathType.CatmullRom).SetEase(pathEaseCurve));
        sequence.InsertCallback(timeFlying, () => {
            trail.SetActive(false);

        });

        // DOTween's OnComplete replaces any completion callback already set on this sequence.
        sequence.OnComplete(() => {
            // An object that is its own dummy stays shown.
            if (dummy != gameObject)
                dummy.SetActive(false);
            ShowReal();
        });
    }
}
