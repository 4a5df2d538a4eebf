/*
 * Animation-event handlers for a cinematic, each running its effect only on the first call: one
 * shows the princess's localized entry line and plays the chat sound, the other plays the attack
 * sound.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;
using I2.Loc;

public class KillOtherLonkCinematicAnimationEvents : MonoBehaviour
{
    
    [SerializeField] float showingDialogTime = 6;

    [Title("PrincessEnterDialog")]
    [SerializeField] LocalizedString enterDialog;
    [SerializeField] GameObject princess;
    [SerializeField] AudioSource chat;


    [Title("AttackStarted")]
    [SerializeField] AudioSource attack;




    private bool princessEnterTriggered;
    private bool attackStarted;

    public void TriggerPrincessEnterDialog() {

        if (!princessEnterTriggered) {
            princessEnterTriggered = true;
            var chatData = new WithoutTimeReadingChatData(princess, enterDialog);

            ChatManager.DisplayMessage(chatData);
            // A tween callback hides the message showingDialogTime seconds later, six by default,
            // independently of this component.
            DOTween.Sequence().InsertCallback(showingDialogTime, () => ChatManager.HideMessage(chatData));

            if (chat != null)
                chat.Play();
        }

    }

    public void AttackStarted() {
        if (!attackStarted) {
            attackStarted = true;
            attack.Play();
        }
    }
}
