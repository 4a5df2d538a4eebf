/*
 * Booth the hero can occupy. Activate hides the hero, shows the occupied sprite and opens a raffle
 * on TwitchRaffleController. Update holds the occupant at the booth until its leave condition
 * holds. Leave, also run on every unpause, restores the hero, closes the raffle and then fades the
 * background in and out.
 */
using System;
using Atto;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TelephoneCabin : SerializedMonoBehaviour, IActivable
{
    public Sprite emptySprite;
    public Sprite occupiedSprite;
    public SpriteRenderer background;

    TwitchRaffleController twitchRaffle;
    GameObject currentContent;
    SpriteRenderer spriteRenderer;
    Func<bool> LeaveCondition;

    Sequence sequence;
    private float activationTime = float.MaxValue;
    private float leaveTime;
    private float cooldownTime = 2;

    /// <summary>
    /// Seconds since the last Leave. leaveTime starts at 0, so the booth becomes usable two seconds
    /// into play.
    /// </summary>
    private float cooldownTimer => Time.time - leaveTime;
    private bool isCooldownReady => cooldownTimer >= cooldownTime;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        twitchRaffle = FindObjectOfType<TwitchRaffleController>();


        Core.Get<IEventService>().Suscribe<E_OnGameUnpaused>(gameObject, OnGameUnpaused);
    }

    private void OnGameUnpaused(E_OnGameUnpaused obj)
    {
        Leave();
    }

    void Update()
    {
        if (currentContent != null && LeaveCondition != null)
        {
            currentContent.transform.position = transform.position;
            if (LeaveCondition.Invoke())
            {
                Leave();
            }
        }
    }

    public void Activate(GameObject requester, Func<bool> deactivateCondition)
    {
        // Ignored while occupied or within two seconds of the last Leave.
        if (currentContent == null && isCooldownReady)
        {
            twitchRaffle.TryToJoinChannel();
            
            activationTime = Time.time;
            LeaveCondition = deactivateCondition;
            currentContent = requester;
            ShowSprites(false);
            spriteRenderer.sprite = occupiedSprite;
            twitchRaffle.OpenRaffle();

            Hero.instance.VisibleExclamation = false;
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject)
        {
            Hero.instance.VisibleExclamation = true;
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject == Hero.instance.gameObject)
        {
            Hero.instance.VisibleExclamation = false;
        }
    }

    public void Leave()
    {
        if (currentContent != null)
        {
            ShowSprites(true);
            currentContent = null;
            spriteRenderer.sprite = emptySprite;
            LeaveCondition = null;
            // The fade starts only after the raffle has finished closing; a fade still running is
            // completed first.
            twitchRaffle.CloseRaffle().Done(() =>
            {
                sequence?.Kill(true);

                sequence = DOTween.Sequence();

                sequence.Append(background.DOFade(1, 0.5f));
                sequence.AppendInterval(2);
                sequence.Append(background.DOFade(0, 0.5f));
            });
        }

        // This runs even when the booth is empty, so every Leave, including each unpause, restarts
        // the cooldown.
        leaveTime = Time.time;
    }

    void ShowSprites(bool show = true)
    {
        Hero.instance.Visible = show;
    }
}
