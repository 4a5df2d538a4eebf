/*
 * A chest the hero opens by interacting with it. The hero walks to a picking spot, faces the chest
 * and plays a forced open animation, and then the chest's content is spawned. The chest registers
 * itself as the hero's interactable through its trigger collider. Interact disables that collider
 * and hands off to RetrieveItem. If the hero does not reach the spot in time, the collider and
 * interactable are restored. An E_SetItemPicked event for the chest's item type opens it silently,
 * without spawning content.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Atto;

public class TreasureChest : MonoBehaviour, IInteractable
{
    public  ItemTypes        item;
    public  GameObject       content;
    public  Sprite           openSprite;
    public  Sprite           closeSprite;
    /// <summary>
    /// Horizontal offset from the chest to the spot where the hero stands to open it. The green
    /// gizmo draws this spot.
    /// </summary>
    public  float            pickingChestPosition;
    private SpriteRenderer   spriteRenderer;
    private Collider2D       collider;
    public  AudioSource      forceSound;
    public  AudioSource      openSound;
    public  UnityEvent       onChestOpen;
    [HideInInspector]
    public  bool             isOpen;

    /// <summary>
    /// False once the chest is open, so an open chest no longer offers interaction.
    /// </summary>
    public bool IsInteractionAvailable => !isOpen;

    public float heroWalkingTimeout = 3f;

    #region Unity Callbacks

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        collider       = GetComponent<Collider2D>();

        // The subscription is tied to this GameObject. Any picked-item event is filtered by item
        // type in ChestOpenRequest.
        Core.Get<IEventService>().Suscribe<E_SetItemPicked>(gameObject, ChestOpenRequest);
    }



    void ChestOpenRequest(E_SetItemPicked e)
    {
        if (e.item == item)
        {
            Open();
        }
    }

    #endregion

    #region Public

    [Sirenix.OdinInspector.Button]
    public void Open()
    {
        // Opening only changes the flag and the sprite. Calling it again does nothing.
        if(isOpen == false)
        {
            isOpen = true;

            if(spriteRenderer != null)
            {
                spriteRenderer.sprite = openSprite;
            }
        }
    }

    [Sirenix.OdinInspector.Button]
    public void Close()
    {
        if(isOpen)
        {
            isOpen = false;

            spriteRenderer.sprite = closeSprite;
        }
    }

    #endregion

    #region Colliders

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsInteractable(collision))
        {
            Hero.instance.Interactable = this;
        }
    }
    public void OnTriggerExit2D(Collider2D collision)
    {
        if (IsInteractable(collision))
        {
            Hero.instance.Interactable = null;
        }
    }

    bool IsInteractable(Collider2D collision)
    {
        // The chest is offered only while it is closed, only to the hero, and only when the hero
        // is not in the isSuperLonk state.
        return isOpen == false && collision.gameObject == Hero.instance.gameObject && Hero.instance.isSuperLonk == false;
    }

    public void RemoveContent()
    {
        // The chest is marked open first, so RetrieveItem's isOpen check stops it from spawning
        // the cleared content later.
        Open();

        content = null;
    }

    public void RetrieveItem()
    {
        // The walk-up sequence runs only on a closed chest. Input is disabled only after the hero
        // has arrived and faced the chest.
        if (isOpen == false)
        {
            var hero = Hero.instance;

            hero.character.SetVelocityY(0);

            // Pausing stays blocked for the whole sequence. It is turned back on both at the end
            // of a successful opening and on a failed walk.
            GameplayDirector.instance.PauseDisabled = true;

            hero.character.ForceAnimation(PlatformerPro.AnimationState.hurt, 0.1f);

            // The hero gets heroWalkingTimeout seconds to reach the picking spot. reached reports
            // whether he got there.
            hero.MoveTo(transform.position.x + pickingChestPosition, heroWalkingTimeout).Done(reached =>
            {
                if (reached)
                {
                    hero.FaceTo(spriteRenderer.flipX == false).Done(() =>
                    {
                        DOTween.Sequence()
                                .AppendCallback(() =>
                                {
                                    hero.InputState = HeroInputState.Disabled;
                                    forceSound.Play();
                                    hero.character.ForceAnimation(PlatformerPro.AnimationState.openChest, 0.8f);
                                })
                                .AppendInterval(0.8f)      // play the open animation
                                .AppendCallback(() =>
                                {
                                    Open();
                                    openSound.Play();
                                    // The content appears half a unit above the chest's pivot.
                                    var initialPosition = transform.position + Vector3.up * 0.5f;
                                    Instantiate(content, initialPosition, Quaternion.identity);
                                    hero.InputState = HeroInputState.Enabled;
                                    onChestOpen.Invoke();
                                    GameplayDirector.instance.PauseDisabled = false;
                                });
                    });
                }
                else
                {
                    // The hero timed out, so the chest becomes interactable again. This undoes
                    // what Interact did.
                    collider.enabled    = true;
                    Hero.instance.Interactable = this;
                    GameplayDirector.instance.PauseDisabled = false;
                }
            });
        }
    }

    #endregion

    #region IInteractable

    public void Interact()
    {
        RetrieveItem();

        // Interaction is switched off straight away so the trigger cannot offer the chest again
        // during the walk. A failed walk turns it back on.
        collider.enabled    = false;
        Hero.instance.Interactable = null;
    }

    #endregion

    #region Debug

    private void OnDrawGizmos()
    {
       Gizmos.color = Color.green;
       Gizmos.DrawWireSphere(transform.position + pickingChestPosition * Vector3.right, 0.1f);
    }

    #endregion
}
