/*
 * Turns a UI button into one whose first child moves down while the button is pressed, and plays
 * optional clips on select, press, release and click. Pointer down moves the child down, and
 * pointer up and pointer exit put it back. Pointer enter moves it down again if the press is still
 * held. Every clip plays through the one AudioSource on this object.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class ButtonContentPusher : Button, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    public float pushAmount = 5;
    public AudioClip downSound;
    public AudioClip upSound;
    public AudioClip highlightSound;
    public AudioClip selectSound;

    private AudioSource audioSource;
    private Button button;
    private RectTransform content;

    /// <summary>
    /// Anchored position of the first child, read in Start. Every push is an offset from it, so
    /// repeated presses never drift: with pushAmount 5 and a start of (0, 10), the pressed position
    /// is (0, 5).
    /// </summary>
    private Vector2 initialAnchorPosition;

    // Start is called before the first frame update
    private void Start()
    {
        base.Start();
        button = GetComponent<Button>();
        audioSource = GetComponent<AudioSource>();
        // The first child must be a RectTransform, since it is the content that moves.
        content = (RectTransform)transform.GetChild(0);
        initialAnchorPosition = content.anchoredPosition;
        button.onClick.AddListener(PlaySelectionSound);
    }

    private void PlaySelectionSound()
    {
        if (selectSound != null)
        {
            // Assigning a new clip to the shared source and playing it replaces whatever clip was
            // already playing.
            audioSource.clip = selectSound;
            audioSource.Play();
        }
    }


    private void DrawDown()
    {
        content.anchoredPosition = initialAnchorPosition + Vector2.down * pushAmount;
    }

    private void DrawUp()
    {
        content.anchoredPosition = initialAnchorPosition;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (highlightSound != null)
        {
            audioSource.clip = highlightSound;
            audioSource.Play();
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        DrawDown();
        if (downSound != null)
        {
            audioSource.clip = downSound;
            audioSource.Play();
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        DrawUp();
        if (upSound != null)
        {
            audioSource.clip = upSound;
            audioSource.Play();
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        // Exit has already restored the content, so dragging back in while still pressed pushes it
        // down again.
        if (currentSelectionState == SelectionState.Pressed)
        {
            DrawDown();
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        DrawUp();
    }
}
