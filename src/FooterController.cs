/*
 * Footer bar that shows either one player-interaction message or a list of options, fading in and
 * out through its CanvasGroup. SetInteractions picks the view. A single entry, unless options are
 * forced, is shown as a localized term with a prefix and suffix; several entries go to the options
 * controller. Fading in activates the object first and selects the first option when done, and
 * fading out deactivates the object at the end.
 */
using TMPro;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FooterController : MonoBehaviour
{
    private bool visible;

    [SerializeField] private Localize playerInteractionMessajeKey;
    
    [SerializeField] private NarrativeInteractionOptionsController options;
    private CanvasGroup canvasGroup;

    public bool Visible
    {
        get => visible;
        set
        {
            // Fades run only on a real change, each one ending the fade before it; the new value
            // is stored either way.
            if (visible != value)
            {
                canvasGroup.DOKill();
                if (value)
                {
                    gameObject.SetActive(true);
                    canvasGroup.DOFade(1f, 0.8f).OnComplete(options.SelectFirst);
                }
                else
                {
                    canvasGroup.DOFade(0f, 0.8f).OnComplete(() => gameObject.SetActive(false));
                }
            }

            visible = value;
        }
    }

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void SetInteractions(NarrationInteractionData[] interactions, bool forceOptions = false)
    {
        // An empty array leaves the footer as it was.
        if (interactions.Length <= 0)
            return;
        // forceOptions lets a single interaction still appear as a selectable option.
        if (interactions.Length == 1 && !forceOptions)
        {
            DisplayMessage(interactions[0]);
        }
        else
        {
            DisplayOptions(interactions);
        }
    }

    private void DisplayMessage(NarrationInteractionData data)
    {
        SetVisible(FooterElements.PlayerInteraction);
        playerInteractionMessajeKey.TermSuffix = data.suffix;
        playerInteractionMessajeKey.TermPrefix = data.prefix;
        // Only the term string from textKey is passed to the Localize component.
        playerInteractionMessajeKey.Term = data.textKey.mTerm;
    }

    private void DisplayOptions(NarrationInteractionData[] interactions)
    {
        SetVisible(FooterElements.Options);
        options.Setup(interactions);
    }
    
    private enum FooterElements
    {
        PlayerInteraction,
        Options
    }
    
    private void SetVisible(FooterElements element)
    {
        // Exactly one of the two views is active at a time.
        options.gameObject.SetActive(element == FooterElements.Options);
        playerInteractionMessajeKey.gameObject.SetActive(element == FooterElements.PlayerInteraction);
    }

    /// <summary>
    /// Same as setting Visible to false, so the fade-out runs only if the footer was visible.
    /// </summary>
    public void Vanish()
    {
        Visible = false;
    }
}
