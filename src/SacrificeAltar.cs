/*
 * Runs a sacrifice cutscene when the hero enters the altar trigger or Activate_ is called. Input
 * is locked and the letterbox is shown. Then every carried item except TetraGems is scaled in,
 * spun in a widening circle, flung outward, faded and removed from the hero. The three phases are
 * chained through OnComplete, so each starts only after the previous one ends, and the last
 * callback restores input and the item container offset. Each sacrifice reveals emblem children in
 * order as a counter, and once the revealed count reaches the emblem's child count, an EndLauncher
 * on the same object launches the ending if one is present.
 */
using PlatformerPro;
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class SacrificeAltar : MonoBehaviour
{
    /// <summary>
    /// Local position the item container moves to at the start of the sacrifice; the same amount is
    /// subtracted again once the sequence ends.
    /// </summary>
    public Vector2 itemsOffset;
    [SerializeField] private LocalizeString destroyedDarkstoneNarration;
    [SerializeField] private Transform sacrificeEmblem;
    [SerializeField] private UnityEvent onItemsSacrificed;
    [SerializeField] private UnityEvent onItemsNotSacrificed;

    private LetterboxController letterboxController;
    
    private int sacrificedItems;
    /// <summary>
    /// Number of emblem children, read once in Awake; it stays zero without an emblem, so any
    /// sacrifice then already meets the ending threshold.
    /// </summary>
    private int maxSacrifices;

    void Awake()
    {
        // Taken from the main camera once; the sacrifice flow uses this reference directly at its
        // start and end.
        letterboxController = Camera.main.GetComponent<LetterboxController>();
        if (sacrificeEmblem != null)
        {
            maxSacrifices = sacrificeEmblem.childCount;
        }
        
        // All counters start hidden and are revealed only by IncreaseSacrificeMarker.
        DeactivateEmblemMarkers();
    }

    private void DeactivateEmblemMarkers()
    {
        if (sacrificeEmblem != null)
        {
            foreach (Transform emblem in sacrificeEmblem)
            {
                emblem.gameObject.SetActive(false);
            }
        }
    }
    
    public void Activate_()
    {
        var hero = Hero.instance;
        // This path requires more than one carried item, while the trigger handler itself needs
        // only one; a null collider is passed because the handler never reads it.
        if (hero.currentItems.Count > 1)
        {
            OnTriggerEnter2D(null);
        }
        else
        {
            onItemsNotSacrificed.Invoke();
        }
    }
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        var hero = Hero.instance;
        if (hero != null && hero.currentItems.Count > 0)
        {
            // Captured before removal; it counts every carried item, TetraGems included, and is
            // the amount that advances the emblem counter.
            int itemsToSacrifice = hero.currentItems.Count;
            
            hero.SetPlayerInputEnabled(false);
            hero.character.ForceAnimation(PlatformerPro.AnimationState.interactGround, 4f);
            letterboxController.Activate(true);
            // TetraGems are skipped here and in every later phase, so they stay with the hero.
            foreach (var item in hero.currentItems)
            {
                if (item.ItemType != ItemTypes.TetraGem)
                {
                    item.PrepareToSacrifice();
                }
            }

            GetItemsScaleTweener(hero).OnComplete(() =>
            {
                GetRotationSequence(hero).OnComplete(() =>
                {
                    GetFadingSequence(hero).OnComplete(() =>
                    {
                        // Walks backwards so that, if RemoveTreasure shrinks currentItems, the
                        // indices not yet visited stay valid.
                        for (int i = hero.currentItems.Count - 1; i >= 0; i--)
                        {
                            if (hero.currentItems[i].ItemType != ItemTypes.TetraGem)
                            {
                                hero.RemoveTreasure(hero.currentItems[i].ItemType);
                            }
                        }
                        hero.SetPlayerInputEnabled(true);
                        // Undoes the move to itemsOffset made by GetItemsScaleTweener.
                        hero.ItemsContainer.localPosition -= (Vector3)itemsOffset;
                        letterboxController.Deactivate();
                        TriggerEndingIfSacrificesReached(itemsToSacrifice);
                        onItemsSacrificed.Invoke();
                    });
                });
            });
        }
        else
        {
            onItemsNotSacrificed.Invoke();
        }
    }

    private void TriggerEndingIfSacrificesReached(int itemsToSacrifice)
    {
        IncreaseSacrificeMarker(itemsToSacrifice);
        if (sacrificedItems >= maxSacrifices)
        {
            var endLauncher = GetComponent<EndLauncher>();
            if (endLauncher != null)
            {
                endLauncher.LaunchEnding();
            }
        }
    }

    private void IncreaseSacrificeMarker(int itemsToSacrifice)
    {
        if (sacrificeEmblem != null)
        {
            // Clamped so the counter never indexes past the last emblem child. For example, with 5
            // children, 3 already shown and 4 items sacrificed, the result is min(5, 7) = 5, and
            // children 3 and 4 are revealed at 0 s and 0.2 s.
            var newSacrificeAmount = Mathf.Min(maxSacrifices, sacrificedItems + itemsToSacrifice);
            Transform sacrifice;
            
            ///This timeOffset is to make every revealed lantern show sequentialy with a small delay
            int timeOffSet = 0;
            var sequence = DOTween.Sequence();
            for (int i = sacrificedItems; i < newSacrificeAmount; i++)
            {   
                sacrifice = sacrificeEmblem.GetChild(i);
                sacrificeEmblem.GetChild(i).gameObject.SetActive(true);
                
                // Starts from zero so the OutBack scale tween pops the marker in.
                sacrifice.localScale = Vector3.zero;
                
                sequence.Insert(timeOffSet * .2f, sacrifice.DOScale(1, 0.3f).SetEase(Ease.OutBack));
                timeOffSet++;
            }
            sacrificedItems = newSacrificeAmount;
        }
    }

    private Tweener GetItemsScaleTweener(Hero hero)
    {
        hero.ItemsContainer.DOLocalMove(itemsOffset, 0.5f);
        // From() makes the container grow from zero to its current scale rather than shrink. Only
        // this tween is returned, so the next phase waits on it, while the move runs alongside
        // with the same 0.5 s duration.
        return hero.ItemsContainer.DOScale(Vector3.zero, 0.5f).From();
    }

    private Sequence GetRotationSequence(Hero hero)
    {
        float radius = 0f;
        float baseAngle = 90;

        // Both values tween over 3 s, the radius from 0 to 2 and the start angle from 90 to 360
        // degrees, so the items spiral outward while turning three quarters of a circle.
        return DOTween.Sequence()
            .Join(DOTween.To(() => radius, x => radius = x, 2, 3).SetEase(Ease.InOutExpo))
            .Join(DOTween.To(() => baseAngle, x => baseAngle = x, 360, 3).SetEase(Ease.InOutExpo))
            .OnUpdate(() =>
            {
                // The spacing divides by all carried items, while i counts only non-TetraGem
                // items; with three such items and no TetraGem, they sit at baseAngle, +120 and
                // +240 degrees.
                float angle = 360f / hero.currentItems.Count;
                int i = 0;
                foreach (var item in hero.currentItems)
                {
                    if (item.ItemType != ItemTypes.TetraGem)
                    {
                        var angleRad = Mathf.Deg2Rad * (baseAngle + angle * i);
                        var posX = Mathf.Cos(angleRad) * radius;
                        var posY = Mathf.Sin(angleRad) * radius;
                    
                        item.transform.localPosition = new Vector3(posX, posY);
                        ++i;
                    }
                }
            });
    }
    
    private Sequence GetFadingSequence(Hero hero)
    {
        var sequence = DOTween.Sequence();
        
        float travelDistance = 5f;
        float travelTime = 1f;

        // Read while the sequence is built, before any item is removed, which happens only after
        // this sequence completes.
        bool triggerPrincessResumeEnding = hero.HasItem(ItemTypes.Princess);
        bool triggerDarkStoneResumeEnding = hero.HasItem(ItemTypes.DarkStone);
        foreach (var item in hero.currentItems)
        {
            // Direction from the hero to the item, scaled to 5 units; SetRelative makes DOMove
            // treat it as an offset from the item's current position, so each item flies straight
            // outward.
            var offset = (Vector2)(item.transform.position - hero.transform.position).normalized * travelDistance;
            sequence.Join(item.transform.DOMove(offset, travelTime).SetRelative().SetEase(Ease.InExpo));
            var spriteRenderer = item.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                sequence.Join(spriteRenderer.DOFade(0, travelTime).SetEase(Ease.InExpo));
            }
        }

        // The Princess branch takes precedence, so carrying both items loads only the princess
        // ending and skips the dark stone effects.
        if (triggerPrincessResumeEnding)
        {
            // AppendCallback places the call after all the joined movement and fade tweens.
            sequence.AppendCallback(() =>
            {
                GameplayDirector.LoadEnding(EndingTypes.SacrificePrincess, 0.5f);
            });
        }
        else if (triggerDarkStoneResumeEnding)
        {
            sequence.AppendCallback(() =>
            {
                GameplayDirector.instance.isDarkStoneDestroyed = true;
                DarkBgController.instance.SetLightBg();
                var evtService = Atto.Core.Get<IEventService>();
                if(destroyedDarkstoneNarration != null)
                    evtService.Trigger(new E_Narrate{text = destroyedDarkstoneNarration.LocalizedStringResult});
            });
        }

        return sequence;
    }
}
