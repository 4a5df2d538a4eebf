/*
 * Sells a cannon for gems when the hero walks into this trigger, answering with one of four
 * messages. If the cannon is already available, its message is shown and nothing else happens.
 * Otherwise the hero's bag decides between the free-bag hint, the not-enough message and the sale.
 * Leaving the trigger hides whatever message is shown.
 */
using UnityEngine;

public class CannonShop : MonoBehaviour
{
    [SerializeField]
    private int requiredRupees;

    [SerializeField]
    private CannonType cannonToUnlock;

    [Header("Texts")]
    [Multiline]
    [SerializeField]
    private string takeTheBagText;

    [Multiline]
    [SerializeField]
    private string notEnoughRupeesText;

    [Multiline]
    [SerializeField]
    private string sellCannonText;

    [Multiline]
    [SerializeField]
    private string alreadyAcquiredText;


    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, which fills the texts
    /// with these defaults.
    /// </summary>
    void Reset()
    {
        takeTheBagText = "Pick up that bag. It's free!!";
        notEnoughRupeesText = "You can use that bag to collect gems. Bring me 5 and I'll give you something nice...";
        sellCannonText = "Yeah, juicy gems. Thanks for purchasing our top notch cannons. It'll soon be installed in your property";
        alreadyAcquiredText = "I hope you enjoy your cannon. By the way, we are not responsible for any malfunction it may present";
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Hero hero = collision.gameObject.GetComponentInChildren<Hero>();
        if (hero != null)
        {
            if (CannonsManager.instance.IsCannonAvailable(cannonToUnlock))
            {
                ChatManager.DisplayMessage(new WithoutTimeReadingChatData(gameObject, alreadyAcquiredText));
                return;
            }
            // The bag is the first current item of type Bag. The cast yields null if that item is
            // not a CharacterItem_Bag, which leads to the take-the-bag text.
            var bag = hero.currentItems.Find(x => x.ItemType == ItemTypes.Bag) as CharacterItem_Bag;
            if (bag != null)
            {
                // Having exactly the price is enough: with requiredRupees 5 and a bag of 7, the
                // cannon unlocks and 2 remain.
                if (bag.CurrentAmount >= requiredRupees)
                {
                    ChatManager.DisplayMessage(new WithoutTimeReadingChatData(gameObject, sellCannonText));
                    CannonsManager.instance.UnlockCannon(cannonToUnlock);
                    bag.AddRupees(-requiredRupees);
                }
                else
                {
                    ChatManager.DisplayMessage(new WithoutTimeReadingChatData(gameObject, notEnoughRupeesText));
                }
            }
            else
            {
                ChatManager.DisplayMessage(new WithoutTimeReadingChatData(gameObject, takeTheBagText));
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Hero hero = collision.gameObject.GetComponentInChildren<Hero>();
        if (hero != null)
        {
            ChatManager.HideMessage(null);
        }
    }
}
