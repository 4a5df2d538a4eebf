/*
 * A collectible that bobs in place until it is picked and grants a CharacterItem to the Hero. When
 * a Hero touches it and useTrigger is set, it cancels the current action through the event
 * service, fires BeforePick, and runs the Hero's pick sequence, which invokes onItemPicked when it
 * completes. OnItemPicked activates the granted prefab on the Hero singleton and hides the sprite.
 * An E_SetItemPicked event naming this skill deactivates the object.
 */
using Atto;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class TreasureItem : MonoBehaviour, IPickable
{
    public ItemTypes skill;

    [SerializeField]
    private CharacterItem itemGrantedPrefab;
    public CharacterItem ItemGrantedPrefab { get { return itemGrantedPrefab; } }

    public Transform Transform { get { return transform; } }
    public ItemTypes ItemToDisplay { get { return skill; } }

    public bool IsForCinematic;

    public float amplitude = 0.05f;
    public float floatSpeed = 1f;

    public UnityEvent onItemPicked;

    public UnityEvent BeforePick;

    public bool useTrigger = true;

    Vector3 startPosition;

    bool picked = false;

    private void Awake()
    {
        Core.Get<IEventService>().Suscribe<E_SetItemPicked>(gameObject, OnItemPickedRespawn);
    }

    private void OnItemPickedRespawn(E_SetItemPicked e)
    {
        if (e.item == skill)
        {
            gameObject.SetActive(false);
        }
    }

    void Start()
    {
        startPosition = transform.position;
    }

    private void OnSetItemPicked(E_SetItemPicked e)
    {
        if (e.item == skill)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Hero hero = collision.gameObject.GetComponent<Hero>();
        if (hero != null && useTrigger)
        {
            // Broadcast before the pick so that other listeners stop what they are doing.
            Core.Get<IEventService>().Trigger<E_CancelAction>(new E_CancelAction());
            BeforePick.Invoke();
            PickTreasure(hero).OnComplete(onItemPicked.Invoke);
        }

    }

    public Sequence PickTreasure(Hero picker)
    {
        if (!picked)
        {
            // Guards against a second pick of the same instance.
            picked = true;
            picker.character.SetVelocityY(0);
            // Keeps the trigger from firing again during the pick animation.
            GetComponent<Collider2D>().enabled = false;
            return picker.Pick(this, IsForCinematic);
        }
        // Repeat calls get an empty sequence, so callers can still chain OnComplete without a null
        // check.
        return DOTween.Sequence();
    }


    public void ItemPickedAction()
    {
        DisableDuplicates();
    }

    void DisableDuplicates()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }

    void Update()
    {
        if (!picked && amplitude > 0)
        {
            // Sine bob around the start position; with amplitude 0.05 the object moves between
            // 0.05 below and 0.05 above it.
            transform.position = startPosition + Vector3.up * amplitude * Mathf.Sin(Time.time * floatSpeed);
        }
    }

    public void OnItemPicked()
    {
        Hero.instance.ActivateSkill(ItemGrantedPrefab);
        ItemPickedAction();
    }

    public void OnAnimationEnded()
    {
      
    }
}
