/*
 * A hint the hero can pick up. Entering its trigger makes it the hero's current interactable.
 * Interacting records the hint in progression, fires a hint-picked event and starts the hero's
 * pick. OnItemPicked then hides the paper and removes it from its parent.
 */
using UnityEngine;

public class HintPaper : MonoBehaviour, IInteractable, IPickable
{
    int id;
    private void Awake()
    {
        // The id is the sibling index, so reordering siblings changes which hint is recorded.
        id = transform.GetSiblingIndex();
    }
    public bool IsInteractionAvailable => true;
    public Transform Transform => transform;
    public ItemTypes ItemToDisplay => ItemTypes.Hint;
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        var character = collision.GetComponent<Hero>();
        if(character != null)
        {
            character.Interactable = this;
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        var character = collision.GetComponent<Hero>();
        // Clears the interactable only if it is still this paper, so leaving does not drop one
        // that took over.
        if (character != null && character.Interactable as HintPaper == this)
        {
            character.Interactable = null;
        }
    }
    public void Interact()
    {
        Atto.Core.Get<IProgressionService>().CollectHint(id);
        Atto.Core.Get<IEventService>().Trigger(new E_HintPicked());
        Hero.instance.Pick(this);
    }
    public void OnItemPicked()
    {
        gameObject.SetActive(false);
        transform.SetParent(null);
    }

    public void OnAnimationEnded()
    {
    }
}
