/*
 * Pops up a scaled text message. Each display kills the previous sequence tagged with this object,
 * scales the text in over 0.8 s, and scales it out over 0.3 s after the hold delay. Item messages
 * store the current item, so a localization change rewrites the text in the new language. Other
 * messages pass text directly or through a localized format string. The static entry points all go
 * through the instance set in Start.
 */
using Atto;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class TreasureTextManager : MonoBehaviour {

    public static TreasureTextManager instance;
 
    public TextMeshProUGUI text;

    private ILocalizationService localization;

    private ItemTypes currentItem;

    public float holdTime = 3f;

    void Awake () {
        localization = Core.Get<ILocalizationService>();
        localization.onLocalizeEvent += SetItemText;
    }

    void Start()
    {
        instance = this;
        // A scale of zero keeps the text hidden until a message pops it in.
        transform.localScale = Vector3.zero;
    }

    public static void DisplayMessage(ItemTypes item)
    {
        instance.currentItem = item;
        instance.SetItemText();

        // The previous message's sequence is killed so that its shrink cannot hide this one.
        DOTween.Kill(instance);
        Sequence textSequence = DOTween.Sequence().SetId(instance).SetUpdate(true);
        
        // SetUpdate(true) on the sequence runs it on unscaled time, so messages still animate
        // while timeScale is zero.
        textSequence.Append(instance.transform.DOScale(1f ,0.8f).SetEase(Ease.OutBack).SetUpdate(true));
        textSequence.Append(instance.transform.DOScale(0f, 0.3f).SetEase(Ease.OutExpo).SetUpdate(true).SetDelay(instance.holdTime));
    }

    public static void DisplayMessageByLocalizationKey(string messageKey , float overrideTime = -1f , params string[] parameters)
    {
        string message = instance.localization.GetLocalizedString(messageKey);
        // Example: a localized string "Found {0}" with the parameter "a key" displays "Found a
        // key".
        DisplayMessage(string.Format(message , parameters) , overrideTime);
    }

    public static void DisplayMessage(string message ,  float overrideTime = -1f , float initialDelay = 0f)
    {
        instance._DisplayMessage(message, overrideTime , initialDelay);
    }

    public void _DisplayMessage(string message, float overrideTime = -1f , float initialDelay = 0f)
    {
        text.text = message;
        // A negative overrideTime, including the default -1, falls back to holdTime; a value of 0
        // or more is used as given.
        var displayTime = overrideTime < 0 ? holdTime : overrideTime;
        DOTween.Kill(this);
        Sequence textSequence = DOTween.Sequence().SetId(this).SetUpdate(true);
        textSequence.AppendInterval(initialDelay);
        textSequence.Append(transform.DOScale(1f, 0.8f).SetEase(Ease.OutBack).SetUpdate(true));
        textSequence.Append(transform.DOScale(0f, 0.3f).SetEase(Ease.OutExpo).SetUpdate(true).SetDelay(displayTime));
    }

    private void SetItemText()
    {
        instance.text.text = localization.GetLocalizedItem(currentItem);
    }

    private void OnDestroy()
    {
        localization.onLocalizeEvent -= SetItemText;
    }

}
