/*
 * One cell of the endings gallery grid. Setup must be called after Awake, because it reads the
 * progression and session services fetched there; it decides from the given status which images
 * show. Selecting or deselecting the cell fades its highlighter and reports the ending to the
 * GalleryController passed to Setup. Unlocked endings not yet discovered in the session are handed
 * to the gallery through AddCellToSequence, which queues their drop-in animation. Until that
 * animation completes, highlighting skips the jump.
 */
using Atto;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndingCellController : Selectable
{
    [Header("References")] 
    [SerializeField] private Image highlighter;
    [SerializeField] private Image preview;
    [SerializeField] private Image background;
    [SerializeField] private Image hintIcon;
    [SerializeField] private Image hintIconAnimated;
    [SerializeField] private Image frame;
    [SerializeField] private Image nail;
    [SerializeField] private Image shadow;
    
    private IProgressionService progression;
    private ISessionService session;
    private GalleryController galleryController;

    /// <summary>
    /// Hint and Unlocked cells show the background, while ComingSoon and Locked cells keep it
    /// hidden.
    /// </summary>
    private bool shouldDisplayCell => cellStatus == CellStatus.Hint || cellStatus == CellStatus.Unlocked;
    private CellStatus cellStatus;
    public EndingTypes Ending { get; private set; }
    /// <summary>
    /// This is null while the progression service is unset, so Start shows the preview only for an
    /// explicit true.
    /// </summary>
    public bool? IsUnlocked => progression?.IsEndingUnlocked(Ending);
    public EndingData EndingData { get; private set; }
    private bool fallComplete;

    protected override void Awake()
    {
        base.Awake();
        // The highlighter starts fully transparent, and Highlight fades its alpha.
        highlighter.color = new Color(highlighter.color.r, highlighter.color.g, highlighter.color.b,0);
        progression = Core.Get<IProgressionService>();
        session = Core.Get<ISessionService>();
    }

    protected override void Start()
    {
        base.Start();
        preview.gameObject.SetActive(IsUnlocked == true);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        Highlight();
        galleryController.SelectEnding(EndingData, cellStatus);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        Highlight(false);
        galleryController.DeselectEnding();
    }

    public void FallAnimation()
    {
        var sequence = DOTween.Sequence();
        sequence.Insert(0f, background.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
        // From() makes each tween start at the given offset and animate back to the current value,
        // so the cell drops from local y 100 and untilts from 30 degrees.
        sequence.Insert(0.25f, background.transform.DOLocalMoveY(100, 1.5f).From().SetEase(Ease.OutBounce));
        sequence.Insert(0.75f, background.transform.DOLocalRotate(30f * Vector3.forward, 2f).SetRelative().From(true).SetEase(Ease.OutElastic));
        sequence.OnComplete(()=> { fallComplete = true; });
    }

    public void Hide()
    {
        background.transform.localScale = Vector3.zero;
    }

    public void Emphasize()
    {
        FallAnimation();
    }

    public void Highlight(bool enable = true)
    {
        if (enable)
        {
            highlighter.DOFade(1f, 0.1f);
            // The jump plays only for unlocked cells whose fall has finished.
            if (fallComplete && cellStatus == CellStatus.Unlocked)
            {
                var animationTime = 0.5f;
                // DOKill(true) completes any running tweens first, so the jump starts from their
                // final position and rotation.
                background.transform.DOKill(true);
                background.transform.DOLocalJump(background.transform.localPosition, 10, 1, 0.5f * animationTime);
                // The tilt direction is random (the sign of Random.value minus 0.5) and its size
                // is 5 to 10 degrees. The cell then rotates back to zero after a short delay.
                background.transform.DORotate(Vector3.forward * Mathf.Sign(Random.value - 0.5f) * Random.Range(5f, 10f), 0.25f * animationTime).SetRelative().SetEase(Ease.OutQuad).OnComplete(()=>
                {
                    background.transform.DORotate(Vector3.zero, 0.5f * animationTime).SetDelay(0.25f * animationTime).SetEase(Ease.OutBack);
                });
            }
        }
        else
        {
            highlighter.DOFade(0f, 0.1f);
        }
    }
    
    public void Setup(EndingTypes ending, GalleryController galleryController, CellStatus cellStatus)
    {
        Ending = ending;
        // An ending already discovered in the session counts as having fallen, so no animation is
        // queued for it.
        fallComplete = session.IsDiscovered(ending);
        this.EndingData = progression.GetEndingData(ending);
        this.galleryController = galleryController;
        this.cellStatus = cellStatus;
        preview.sprite = this.EndingData.endingPic;
        var hintUnlocked = session.IsHintDiscovered(ending);
        background.gameObject.SetActive(false);
        if (!fallComplete && cellStatus == CellStatus.Unlocked)
        {
            galleryController.AddCellToSequence(this);
        }
        
        if (shouldDisplayCell)
            background.gameObject.SetActive(true);
        // Hint cells keep the background object active but hide its image and frame.
        if (cellStatus == CellStatus.Hint)
        {
            background.enabled = false;
            frame.gameObject.SetActive(false);
        }

        shadow.enabled = cellStatus == CellStatus.Unlocked;
        nail.enabled = cellStatus == CellStatus.Unlocked;
        hintIcon.gameObject.SetActive(hintUnlocked && cellStatus == CellStatus.Hint);
        // The first time a hint is shown, the animated icon appears after 0.7 s and the hint is
        // marked discovered. Later setups show the static icon instead.
        if (!hintUnlocked && cellStatus == CellStatus.Hint)
        {
            DOTween.Sequence().InsertCallback(0.7f, () => hintIconAnimated.gameObject.SetActive(true));
            session.SetHintDiscovered(ending);
        }
    }
}
