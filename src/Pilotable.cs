/*
 * Base for machines the hero can take control of and hand back. Entering the trigger makes the
 * machine the hero's interactable. Interact toggles between GetControl and ReturnControl, and each
 * waits on a subclass promise before changing the hero's input and calling the matching After
 * hook. While the machine is in use, Update turns fresh left and right presses into subclass
 * callbacks, and action, run or jump hands control back.
 */
using RSG;
using UnityEngine;

public abstract class Pilotable : MonoBehaviour, IInteractable
{
    [Sirenix.OdinInspector.ReadOnly, Sirenix.OdinInspector.ShowInInspector]
    public bool InUse { get; protected set; }
    public abstract bool IsInteractionAvailable { get; }

    int previousHorizontalAxis = 0;

    PlatformerPro.Input input;
    protected virtual void Awake()
    {
        input = FindObjectOfType<PlatformerPro.MultiInput>();
    }

    float openTime;

    private void Update()
    {
        // Input is ignored for 0.15 s after GetControl starts, so the button that opened the
        // machine does not close it straight away.
        if (InUse && Time.time - openTime > 0.15f)
        {
            // Edge detection: a press fires once, when the axis changes to ±1, not on every frame
            // it is held.
            if (input.HorizontalAxisDigital == 1 && previousHorizontalAxis != 1)
                OnRightPressed();

            if (input.HorizontalAxisDigital == -1 && previousHorizontalAxis != -1)
                OnLeftPressed();

            previousHorizontalAxis = input.HorizontalAxisDigital;

            if (input.ActionButton == PlatformerPro.ButtonState.DOWN ||
                input.RunButton == PlatformerPro.ButtonState.DOWN ||
                input.JumpButton == PlatformerPro.ButtonState.DOWN)
            {
                ReturnControl();
            }
        }
    }

    public virtual void Interact()
    {
        BaseInteraction();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject)
        {
            Hero.instance.Interactable = this;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject)
        {
            Hero.instance.Interactable = null;
        }
    }

    void BaseInteraction()
    {
        if (InUse)
        {
            // Open machine, give control to the player
            ReturnControl();
        }
        else
        {
            // Give control to the machine
            GetControl();
        }
    }

    protected void ReturnControl()
    {
        // Cleared before the promise so Update stops reading input while BeforeReturnControl is
        // pending.
        InUse = false;
        BeforeReturnControl().Done(() =>
        {
            // Makes this machine the hero's interactable again, because no new trigger enter fires
            // while the hero stays inside.
            Hero.instance.Interactable = this;
            Hero.instance.ReturnPlayerControl();
            AfterReturnControl();
        });
    }

    protected void GetControl()
    {
        openTime = Time.time;
        BeforeGetControl().Done(() =>
        {
            Hero.instance.Interactable = null;
            Hero.instance.EnableAutomaticInput();
            // Set only after BeforeGetControl resolves, so input polling starts once the machine
            // has taken over.
            InUse = true;

            AfterGetControl();
        });
    }

    protected abstract IPromise BeforeReturnControl();
    protected abstract void AfterReturnControl();

    protected abstract IPromise BeforeGetControl();
    protected abstract void AfterGetControl();

    protected abstract void OnLeftPressed();
    protected abstract void OnRightPressed();

    /// <summary>
    /// An already-resolved promise for subclasses with no before-step; Done callbacks on it run at
    /// once.
    /// </summary>
    protected Promise GetDummyPromise()
    {
        Promise promise = new Promise();
        promise.Resolve();
        return promise;
    }
}
