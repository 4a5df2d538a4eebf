/*
 * Lets the hero pilot a wardrobe to cycle skins. Entering its trigger registers it as the hero's
 * interactable, and the Pilotable hooks swap the open and closed sprites and pop the two arrow
 * markers in and out. While the wardrobe is in use, left and right input select the previous or
 * next skin on heroSkinComponent and nudge the matching arrow.
 */
using RSG;
using PlatformerPro;
using DG.Tweening;
using UnityEngine;
using Sirenix.OdinInspector;

public class SkinWardrobe : Pilotable {

    public Transform leftArrow;
    public Transform rightArrow;

    public Sprite openSprite;
    public Sprite closedSprite;

    public SkinComponent heroSkinComponent;

    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Not offered for interaction while it is already being piloted.
    /// </summary>
    public override bool IsInteractionAvailable => !InUse;

    protected override void Awake()
    {
        base.Awake();
        
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The arrows start hidden and appear only after control is taken.
        rightArrow.localScale = Vector3.zero;
        leftArrow.localScale = Vector3.zero;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject)
        {
            Hero.instance.Interactable = this;
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject)
        {
            Hero.instance.Interactable = null;
        }
    }

    protected override IPromise BeforeReturnControl() {
        Promise promise = new Promise();
        Debug.Log("Wardrove closed");
        spriteRenderer.sprite = closedSprite;

        // Killing the tweens on each arrow first stops an unfinished pop-in or nudge from
        // competing with the shrink.
        DOTween.Kill(leftArrow);
        DOTween.Kill(rightArrow);

        rightArrow.DOScale(0, 0.35f).SetEase(Ease.InBack);
        // The promise resolves when the left arrow finishes shrinking; both arrows use the same
        // 0.35 s duration, so they end together.
        leftArrow.DOScale(0, 0.35f).SetEase(Ease.InBack)
            .OnComplete(() =>
        {
            promise.Resolve();
        });

        return promise;
    }

    protected override void AfterReturnControl() {
    }

    protected override IPromise BeforeGetControl() {
        Debug.Log("Wardrove opened");
        spriteRenderer.sprite = openSprite;

        return GetDummyPromise();
    }

    protected override void AfterGetControl() {
        DOTween.Kill(leftArrow);
        DOTween.Kill(rightArrow);

        rightArrow.DOScale(1, 0.35f).SetEase(Ease.OutBack);
        leftArrow.DOScale(1, 0.35f).SetEase(Ease.OutBack);
    }

    protected override void OnLeftPressed() {
        heroSkinComponent.SelectPreviousSkin();


        DOTween.Kill(leftArrow);
        
        // Resetting to the rest position before the nudge keeps repeated presses from drifting the
        // arrow; the yoyo moves it 0.125 units outward and back.
        leftArrow.localPosition = new Vector3(-0.5f, 1.25f, 0);
        leftArrow.DOLocalMoveX(-0.125f, 0.125f).SetRelative().SetLoops(2, LoopType.Yoyo);
    }

    protected override void OnRightPressed() {
        heroSkinComponent.SelectNextSkin();

        DOTween.Kill(rightArrow);

        rightArrow.localPosition = new Vector3(0.5f, 1.25f, 0);
        rightArrow.DOLocalMoveX(0.125f, 0.125f).SetRelative().SetLoops(2, LoopType.Yoyo);
    }
}
