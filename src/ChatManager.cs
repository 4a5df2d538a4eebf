/*
 * Shows a single speech bubble at the top of the camera view, with a line drawn down to the object
 * that asked for it. Callers go through the static DisplayMessage and HideMessage, which forward
 * to the one instance set in Start. Each show or hide rebuilds a shared DOTween sequence,
 * completing any running one first so their steps never overlap. LateUpdate redraws the line every
 * frame, stretching it from the requester toward the bubble by lineFillAmount and scaling its
 * width with the camera's orthographic size. A message of higher importance can replace a
 * displayed one, and auto-hide waits until the message's reading time has passed on the
 * chronometer.
 */
using Atto;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChatManager : MonoBehaviour
{
    public float readingTimeFactor = 0.15f;
    public float topPosition = 0.6f;
    public LineRenderer lineRenderer;
    public LineRenderer lineRendererBack;
    public Image chatImage;
    public Image chatPortrait;
    public TextMeshProUGUI text;
    public TwitchEmoteText emoteText;
    public float frontLineOffset;
    public static ChatManager instance;

    private bool _enabled = true;
    private bool displaying = false;
    private GameObject lineOrigin;
    private Camera mainCamera;
    private Sequence sequence;
    private Sequence hideTimeout;
    private Chronometer timeReading;
    private int lastRequester = 0;
    private ChatData currentChat;
    private float initialLineRendererWidth;
    private float initialLineRendererWidthBack;
    private ILocalizationService localization;

    /// <summary>
    /// Setting this to false also hides whatever is on screen. Both getter and setter read
    /// instance, so they need Start to have run first.
    /// </summary>
    public static bool Enabled { get => instance._enabled; set { instance._enabled = value; if (!value) HideMessage(); } }

    private void Awake()
    {
        mainCamera = Camera.main;
        sequence = DOTween.Sequence();
        timeReading = new Chronometer();
        // Widths are stored per unit of orthographic size so PlaceLine can rescale them. For
        // example, widthMultiplier 0.5 at size 5 stores 0.1, which becomes 1.0 when the camera
        // zooms out to size 10.
        initialLineRendererWidth = lineRenderer.widthMultiplier / mainCamera.orthographicSize;
        initialLineRendererWidthBack = lineRendererBack.widthMultiplier / mainCamera.orthographicSize;
        // A placeholder chat with an empty message keeps currentChat non-null, so the first real
        // request can be compared against it.
        currentChat = new WithoutTimeReadingChatData(gameObject, "");
        Core.Get<IEventService>().Suscribe<E_OnOptionsClosed>(gameObject, OnOptionsClosed);
        localization = Core.Get<ILocalizationService>();
        localization.onLocalizeEvent += Refresh;
    }

    private void OnOptionsClosed(E_OnOptionsClosed obj)
    {
        Refresh();
    }

    private void Refresh()
    {
        if (currentChat != null)
        {
            // Lets the chat data rebuild its message for the new language before the message is
            // copied into the text field.
            currentChat.onLocalizeEvent?.Invoke();
            text.text = currentChat.Message;
        }
    }

    void Start()
    {
        instance = this;
        lineRenderer.enabled = false;
        lineRendererBack.enabled = false;
        transform.localScale = Vector3.one;
        chatImage.fillAmount = 0;
    }

    private void LateUpdate()
    {
        PlaceLine();
    }

    private void PlaceLine()
    {
        if (lineOrigin != null)
        {
            // The lower end sits 0.65 units above the requester, with z set one unit in front of
            // the camera.
            Vector3 point2 = lineOrigin.transform.position - Vector3.forward +Vector3.up * 0.65f;
            point2 = new Vector3(point2.x, point2.y, mainCamera.transform.position.z + 1);
            Vector3 point1 = mainCamera.transform.position + Vector3.up * mainCamera.orthographicSize * topPosition + Vector3.forward;
            // A lineFillAmount of 0 collapses the line onto the requester end, and 1 reaches the
            // bubble; the value is tweened by _DisplayMessage and _HideMessage.
            point1 = Vector3.Lerp(point2, point1, lineFillAmount);
            lineRenderer.SetPosition(0, point1);
            lineRenderer.SetPosition(1, point2);
        }
        else
        {
            // With no requester both points coincide, so the line has zero length.
            Vector3 point = mainCamera.transform.position + Vector3.up * mainCamera.orthographicSize * topPosition + Vector3.forward;
            lineRenderer.SetPosition(0, point);
            lineRenderer.SetPosition(1, point);
        }
        // The back renderer copies the front renderer's points every frame.
        lineRendererBack.SetPosition(0, lineRenderer.GetPosition(0));
        lineRendererBack.SetPosition(1, lineRenderer.GetPosition(1));

        lineRenderer.widthMultiplier = mainCamera.orthographicSize * initialLineRendererWidth;
        lineRendererBack.widthMultiplier = mainCamera.orthographicSize * initialLineRendererWidthBack;
    }

    public static void DisplayMessage(ChatData data)
    {
        if (instance == null || !Enabled)
            return;
        if (data.Requester != null)
            instance._DisplayBehaviour(data);
    }

    private void _DisplayBehaviour(ChatData data)
    {
        // Cancels a pending _HideIfRead retry, so a repeated request keeps the message up.
        hideTimeout.Kill();
        // If the same data is already on screen, only the hide timeout is cancelled. Otherwise the
        // new data goes through the importance check.
        if (!currentChat.Equals(data) || !displaying)
        {
            _DisplayMessage(data);
        }
    }
    
    private float lineFillAmount;

    
    private void _DisplayMessage(ChatData newData)
    {
        // The comparison is strict, so a message of equal importance never interrupts one that is
        // displayed.
        bool receiveImportantMessage = currentChat.importance < newData.importance;
        if (displaying && !receiveImportantMessage)
            return;
        
        // The portrait sprite is looked up on the parent, then on the object itself, then on its
        // children. A PortraitOverride in the children wins when it has a sprite.
        SpriteRenderer sprite = newData.Requester.GetComponentInParent<SpriteRenderer>();
        if (sprite == null)
            sprite = newData.Requester.GetComponent<SpriteRenderer>();
        if (sprite == null)
            sprite = newData.Requester.GetComponentInChildren<SpriteRenderer>();
        PortraitOverride portrait = newData.Requester.GetComponentInChildren<PortraitOverride>();
        if (portrait != null && portrait.sprite != null)
            chatPortrait.sprite = portrait.sprite;
        else
            chatPortrait.sprite = sprite.sprite;
        // Restarts the chronometer. The time argument is not used; the hide checks compare against
        // TimeReading instead.
        StartRedingTimer(newData.TimeReading);
        if (sequence.IsActive())
            sequence.Complete();
        sequence = DOTween.Sequence();

        // When something is already displayed, its hide animation is appended first, so the new
        // bubble opens after the old one closes.
        if (displaying)
            sequence.Append(_HideMessage());
        // This is set before the callback runs, so a second request during the hide animation
        // compares against the new data.
        currentChat = newData;

        sequence.AppendCallback(() =>
        {
            lineOrigin = newData.Requester;
            SetText(newData);
            displaying = true;
            lineRenderer.enabled = true;
            lineRendererBack.enabled = true;
        });
        // The line grows over 0.05 s, and the bubble fill joined to it starts after a 0.05 s
        // delay.
        sequence.Append(DOTween.To(() => lineFillAmount, x => lineFillAmount = x, 1, 0.05f).SetEase(Ease.Linear));
        sequence.Join(chatImage.DOFillAmount(1, 0.1f).SetEase(Ease.Linear).SetDelay(0.05f));
        if (newData.hideAutomatically)
            sequence.InsertCallback(newData.TimeReading, () => HideMessage(newData));
    }

    private void SetText(ChatData newData)
    {
        ITwitchChat twitch = newData;
        bool twitchMessage = twitch.IsTwitchMessage();
        UseEmoteChat(twitchMessage);
        if (twitchMessage)
        {
            emoteText.SetTextWithEmotes(twitch.GetMessage());
        }
        else
        {
            text.text = newData.Message;
        }
    }

    private void UseEmoteChat(bool emoteChat = true)
    {
        emoteText.gameObject.SetActive(emoteChat);
        text.gameObject.SetActive(!emoteChat);
    }

    private void StartRedingTimer(float time)
    {
        timeReading.Start();
    }

    public static void HideMessage(ChatData data = null)
    {
        if (instance == null)
            return;
        
        // Only data matching the current chat goes through the reading-time check. Null or any
        // other data hides the current message at once.
        if (data != null && instance.currentChat.Equals(data))
        {
            instance._HideIfRead(data);
            return;
        }
        instance._HideMessage();
    }

    private void _HideIfRead(ChatData data)
    {
        // If the message has not been read long enough, the check is retried after the remaining
        // time. For example, a TimeReading of 3 s with 1.2 s elapsed retries after 1.8 s.
        if (timeReading.Passed(data.TimeReading))
        {
            _HideMessage();
            return;
        }

        hideTimeout = DOTween.Sequence().InsertCallback(data.TimeReading - timeReading.TimeElapsed, () => _HideIfRead(data));
    }

    private Sequence _HideMessage()
    {
        if (sequence.IsActive())
            sequence.Complete();
        sequence = DOTween.Sequence();
        
        // This is cleared at the start of the fade-out, so a DisplayMessage call during the fade
        // starts a fresh display instead of being ignored.
        displaying = false;
        sequence.Insert(0, chatImage.DOFillAmount(0, 0.05f).SetEase(Ease.Linear));
        sequence.Insert(0.05f, DOTween.To(() => lineFillAmount, x => lineFillAmount = x, 0, 0.05f).SetEase(Ease.Linear));
        // The line renderers switch off only after both fades have finished. The null checks cover
        // the object being destroyed before the callback runs.
        sequence.AppendCallback(() =>
        {
            if (instance != null && lineRenderer!=null && lineRendererBack!=null)
            {
               lineRenderer.enabled = false;
               lineRendererBack.enabled = false;
               lineOrigin = null;
            }
        });

        return sequence;
    }
}
