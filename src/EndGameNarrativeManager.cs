//Description:  Shows narrative at the end of a special game scene.
//              The text will slowly appear and then disappear.
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class EndGameNarrativeManager : SerializedMonoBehaviour {

    /// <summary>
    /// Set by whichever instance ran Awake last. The static Narrate and Vanish go through it, so an
    /// awake instance must exist before either is called.
    /// </summary>
    public static EndGameNarrativeManager instance;

    [SerializeField] private TextMeshProUGUI TMComponent;

    [SerializeField] private float textSpeed = 1f;
    [SerializeField] private float startDelay = 1f;
    [SerializeField] private float fadeTime = 0.3f;
    [SerializeField] private CharWroteRule[] charWroteRules = new CharWroteRule[0];

    private ISlotOptionsService slotOptions;
    CanvasGroup canvasGroup;

    TextWriter textWriter;
    WaitForSeconds startDelayWaitForSeconds;
    void Awake()
    {
        slotOptions = Atto.Core.Get<ISlotOptionsService>();

        instance = this;
        canvasGroup = GetComponent<CanvasGroup>();

        // The effective writing speed is the base textSpeed times the slot's speed scale, for
        // example 1 × 1.5 = 1.5. Refresh recomputes the same product whenever the slot options
        // change.
        textWriter = new TextWriter(TMComponent, charWroteRules, textSpeed * slotOptions.TextSpeedScale);
        // Built once here and reused as the delay before every narration.
        startDelayWaitForSeconds = new WaitForSeconds(startDelay);
        // Removed again in OnDestroy.
        slotOptions.onDataChanged += Refresh;
    }

    void Refresh(SlotOptionsData data)
    {
        textWriter.SetSpeed(data.textSpeedScale * textSpeed);
    }

    void OnDestroy()
    {
        slotOptions.onDataChanged -= Refresh;
    }

    void Start()
    {
        // The text stays hidden until the first narration; _Narrate turns it back on.
        TMComponent.gameObject.SetActive(false);
    }

    public static void Narrate(string text)
    {
        instance._Narrate(text);
    }

    public static void Vanish()
    {
        // Fades the whole canvas group. A later _Narrate sets alpha back to 1.
        instance.canvasGroup.DOFade(0.0f, instance.fadeTime);
    }

    private void _Narrate(string text)
    {
        if(!TMComponent.gameObject.activeSelf)
        {
            TMComponent.gameObject.SetActive(true);
        }
        
        textWriter.Clear();

        canvasGroup.alpha = 1;

        // A previous narration still being written is stopped, so only this one uses the writer.
        StopAllCoroutines();
        StartCoroutine(NarrateCoroutine(text));
    }

    private IEnumerator NarrateCoroutine(string text)
    {
        // Each narration waits startDelay seconds with the box empty, then writes its text.
        yield return startDelayWaitForSeconds;
        yield return textWriter.WriteText(text);
    }
}
