/*
 * Runs a one-time scripted dragon ride when the hero enters the ride trigger. A single DOTween
 * sequence jumps the hero onto the dragon, then parents the hero to the dragon while the
 * DOTweenPath plays. It then jumps the hero to heroLandPoint and restores control. Values saved
 * when the trigger fires, the terminal velocity and the direction facer, are captured by the
 * closures and restored in the last callback. The used flag and the disabled rideTrigger keep the
 * ride from starting twice.
 */
using DG.Tweening;
using PlatformerPro;
using UnityEngine;

public class DragonRide : MonoBehaviour
{
    public DOTweenPath tweenPath;
    public BoxCollider2D rideTrigger;
    public BoxCollider2D killCollider;

    /// <summary>
    /// Offset in the dragon's local space, converted with TransformPoint when the sequence is
    /// built.
    /// </summary>
    public Vector3 rideOffset = new Vector3(0.5f, 0f);
    public float jumpHeight = 1.5f;
    public float jumpTime = 2.0f;
    private Animator animator;
    public Transform heroLandPoint;

    private NPC npc;
    private Vector3 previousPosition;
    public NarrationOptionLauncher onLonkUnridesDragon;
    private bool used = false;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        npc = GetComponent<NPC>();
        // The NPC stays off until the ride's final callback turns it back on.
        npc.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!used && collision.GetComponent<Hero>() != null)
        {
            used = true;
            rideTrigger.enabled = false;
            // Saved before the sequence zeroes it, so the last callback can put the original value
            // back.
            var saveTerminalVelocity = Hero.instance.character.terminalVelocity;
            var directionFacer = Hero.instance.GetComponent<UnitySpriteDirectionFacer>();

            var sequence = DOTween.Sequence();

            ChatManager.Enabled = false;

            sequence.AppendCallback(() =>
            {
                npc.enabled = false;
                killCollider.enabled = false;
                Hero.instance.InputState = HeroInputState.Disabled;
                Hero.instance.character.terminalVelocity = 0;
                // The forced animation lasts jumpTime + 0.1 s, slightly longer than the jump that
                // follows.
                Hero.instance.character.ForceAnimation(PlatformerPro.AnimationState.START_DIALOG, jumpTime + 0.1f);
            });

            // The target is computed now, from where the dragon is when the trigger fires, not
            // where it is when the jump starts.
            sequence.Append(Hero.instance.transform.DOJump(transform.TransformPoint(rideOffset), jumpHeight, 1, jumpTime).SetEase(Ease.Linear));

            sequence.AppendInterval(0.5f);

            sequence.AppendCallback(() =>
            {
                // Seeds FixLookPosition so its first comparison is against the dragon's position
                // at the start of the path.
                previousPosition = transform.position;
                Hero.instance.character.enabled = false;
                directionFacer.enabled = false;
                Hero.instance.transform.SetParent(transform);
                Hero.instance.transform.localScale = Vector3.one;
                animator.SetBool("Fly", true);
                tweenPath.DOPlay();
            });

            // The path was started in the previous callback, so this interval lets it play out
            // before the landing jump begins.
            sequence.AppendInterval(tweenPath.duration);

            sequence.Append(Hero.instance.transform.DOJump(heroLandPoint.position, jumpHeight, 1, jumpTime).SetEase(Ease.Linear));
            sequence.AppendCallback(() =>
            {
                Hero.instance.character.enabled = true;
                Hero.instance.character.terminalVelocity = saveTerminalVelocity;
                Hero.instance.InputState = HeroInputState.Enabled;
                Hero.instance.transform.SetParent(null);
                directionFacer.enabled = true;
                killCollider.enabled = true;
                npc.enabled = true;
                transform.GetChild(0).gameObject.SetActive(false);
                Hero.instance.FaceTo(true);

                ChatManager.Enabled = true;
                onLonkUnridesDragon.TriggerOptions();
            });
        }
    }

    public void FixLookPosition()
    {
        // Example: x moving from 2.0 to 2.3 gives 0.3, so scale x is 1; no horizontal movement
        // counts as westwards and gives -1.
        var dragonX = transform.position.x - previousPosition.x;
        var eastwards = dragonX > 0 ? true : false;
        transform.localScale = new Vector3(eastwards ? 1 : -1, 1, 1);
        previousPosition = transform.position;
    }

    public void FaceToRight()
    {
        animator.SetBool("Fly", false);
        transform.localScale = Vector3.one;
    }
}
