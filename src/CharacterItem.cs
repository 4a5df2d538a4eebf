using PlatformerPro;
using UnityEngine;

/// <summary>
/// Base of the items the hero carries, as children of its Items container (named like their
/// ItemType). Use runs the item's action while it is available. Withdraw puts the item's active
/// look away, unless PreventWithdraw keeps it out, as when a weapon stays stuck in an NPC.
/// </summary>
public class CharacterItem : MonoBehaviour
{
    [SerializeField]
    private ItemTypes itemType;

    /// <summary>
    /// The item's look while in use; the item's own object when none is set.
    /// </summary>
    [SerializeField]
    protected GameObject activeGameObject;

    /// <summary>
    /// Seconds an action of this item lasts.
    /// </summary>
    [SerializeField]
    protected float actionDuration = 0.25f;

    /// <summary>
    /// A weighted item lowers the hero's jump while carried.
    /// </summary>
    public bool hasWeight;

    /// <summary>
    /// Local position of the item in the hero's Items container.
    /// </summary>
    public Vector3 DisplayPosition;

    /// <summary>
    /// The character that carries the item (the hero's).
    /// </summary>
    protected Character owner;

    private bool available = true;
    private bool withdrawPrevented;

    public ItemTypes ItemType => itemType;

    public GameObject ActiveGameObject => activeGameObject;

    protected virtual void Awake()
    {
        if (activeGameObject == null)
            activeGameObject = gameObject;
        owner = GetComponentInParent<Character>();
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Shows the active look and runs OnUse; an unavailable item ignores it.
    /// </summary>
    public void Use(object data)
    {
        if (!available)
            return;

        activeGameObject.SetActive(true);
        OnUse(data);
    }

    protected virtual void OnUse(object data)
    {
    }

    /// <summary>
    /// Makes the item ready to be offered at the altar: shown, and no longer usable.
    /// </summary>
    public virtual void PrepareToSacrifice()
    {
        MakeUnavailable();
        activeGameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the active look when it is a part of the item of its own.
    /// </summary>
    public void Withdraw()
    {
        if (!withdrawPrevented && activeGameObject != gameObject)
            activeGameObject.SetActive(false);
    }

    public void PreventWithdraw(bool prevent)
    {
        withdrawPrevented = prevent;
    }

    public void MakeAvailable()
    {
        available = true;
    }

    public void MakeUnavailable()
    {
        available = false;
    }
}
