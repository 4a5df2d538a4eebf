/*
 * Shows a pop-up compass over the hero once the hero has stood still long enough, and points its
 * arrow at the current ending marker. The target comes from HintList at start and is replaced
 * whenever an E_NewEndingMark event arrives. Each frame Update either recomputes the target angle
 * or spins the arrow idly, then tracks stillness and calls Show or Hide. Show and Hide share the
 * shown and animating flags, so a call made while a tween runs is ignored and retried on a later
 * frame.
 */
using DG.Tweening;
using PlatformerPro;
using Sirenix.OdinInspector;
using UnityEngine;
using AnimationState = PlatformerPro.AnimationState;

public class CharacterItem_Compass : CharacterItem
{
    /*--------------------------------------------------------------------------
     * custom item variables
     * --------------------------------------------------------------------------*/

    [SerializeField] private Transform compassBg;
    [SerializeField] public float timeToShow = 1f;
    [SerializeField] private Transform arrow;
    [SerializeField] public float animationTime = 0.5f;
    [SerializeField] public float reverseAnimationTime = 0.25f;
    public float idleRotationSpeed = 1f;

    private bool shown;
    private bool animating;
    /// <summary>
    /// Seconds the hero has been motionless, without an Interactable and with input enabled; any
    /// frame that breaks this resets it to zero.
    /// </summary>
    private float stillTimer;


    /// <summary>
    /// Z angle the arrow tweens to; it is read only in Show, so while shown the arrow keeps the
    /// angle it had when it appeared.
    /// </summary>
    private Vector3 targetRotation = Vector3.zero;
    public EndingPositionMarker currentTarget;

    // event service is used to communicate with other unrelated scripts
    IEventService events;

    /*--------------------------------------------------------------------------
     * lifecycle hooks
     * --------------------------------------------------------------------------*/
     
    protected override void Awake() 
    {
        base.Awake();
        events = Atto.Core.Get<IEventService>();
        events.Suscribe<E_NewEndingMark>(gameObject, OnNewEndingMark);
    }

    protected override void Start()
    {
    	base.Start();
        // Starts the dial at zero scale so it stays hidden until Show grows it.
        compassBg.localScale = Vector3.zero;
    	events.Trigger(new E_CompassPicked());
        currentTarget = HintList.currentMarker;
    }

    private void OnNewEndingMark(E_NewEndingMark e)
    {
        currentTarget = e.marker;
    }

    void Update()
    {
        if(currentTarget != null && !currentTarget.undefindedPosition)
        {
            Debug.DrawLine(compassBg.position,currentTarget.transform.position);
            // Aims from one unit above the dial; SignedAngle from right gives degrees, so a target
            // straight above yields 90.
            var direction = (currentTarget.transform.position - ( compassBg.position + Vector3.up)).normalized;
            bool flipped = Hero.instance.transform.localScale.x < 0;
            transform.localScale = new Vector3(flipped ? -1 : 1, transform.localScale.y, transform.localScale.z);
            var angle = Vector2.SignedAngle(Vector2.right, direction);
            targetRotation = new Vector3(0, 0, angle);
        } else {
            // Without a usable target the arrow spins at idleRotationSpeed degrees per second of
            // game time.
            var rot = Time.time * idleRotationSpeed;
            arrow.localEulerAngles = new Vector3(0, 0, rot);
        }

        if(Hero.instance.character.Velocity == Vector2.zero && Hero.instance.Interactable == null && Hero.instance.InputState == HeroInputState.Enabled)
        {
            stillTimer += Time.deltaTime;
        } else {
            stillTimer = 0;
        }

        // With timeToShow 1, about sixty still frames at 60 fps pass before Show; Hide runs on
        // every frame below the threshold but returns at once unless the compass is shown.
        if(stillTimer >= timeToShow)
        {
            Show();
        } else {
            Hide();
        }
    }

    [Button("Show")]
    public void Show()
    {
        if(shown || animating) return;

        Hero.instance.character.ForceAnimation(AnimationState.Dash, .25f);

        animating = true;
        shown = true;

        compassBg.DOLocalMoveY(1, animationTime).SetEase(Ease.OutBack);
        // Only the scale tween clears animating; both tweens use animationTime, so they end
        // together.
        compassBg.DOScale(1, animationTime).SetEase(Ease.OutBack).OnComplete(() =>
            {
                animating = false;
            });

        if(currentTarget != null && !currentTarget.undefindedPosition)
        {
            // The arrow starts at a random angle, then swings elastically to targetRotation over
            // 1.5 seconds.
            arrow.transform.eulerAngles = new Vector3(0,0,Random.value*360);
            arrow.DORotate(targetRotation, 1.5f).SetEase(Ease.OutElastic);
        }

    }

	[Button("Hide")]
    public void Hide()
    {
        if(!shown || animating) return;
        Hero.instance.character.ForceAnimation(AnimationState.Idle, 0);

        animating = true;
        shown = false;
        compassBg.DOLocalMoveY(0, reverseAnimationTime).SetEase(Ease.InBack);
        compassBg.DOScale(0, reverseAnimationTime).SetEase(Ease.InBack).OnComplete(() =>
            {
                animating = false;
            });

    }

    public override void PrepareToSacrifice()
    {
        base.transform.localPosition = Vector3.zero;
        compassBg.localScale = Vector3.one;
    }

    private void RemoveItem()
    {
        Hero.instance.RemoveTreasure(ItemType);
    }
}
