/*
 * Moves and resizes this RectTransform between two stored layouts, depending on whether Twitch
 * integration is on. Each layout is captured in the editor with a Set button, which records the
 * current anchored position and size. Start applies the layout that matches TwitchService's
 * current state, and later E_TwitchIntegration events switch it again.
 */
using Atto;
using UnityEngine;
using Sirenix.OdinInspector;


public class StreamerModeUISwitcher : MonoBehaviour
{

    /// <summary>
    /// These layout fields are hidden from the inspector and are written only through the capture
    /// buttons below.
    /// </summary>
    [SerializeField, HideInInspector]
    private Vector3 normalModePosition;

    [SerializeField, HideInInspector]
    private Vector3 streamerModePosition;

    [SerializeField, HideInInspector]
    private Vector2 normalModeRect;

    [SerializeField, HideInInspector]
    private Vector2 streamerModeRect;

    private void Awake()
    {
        Core.Get<IEventService>().Suscribe<E_TwitchIntegration>(gameObject, OnTwitchIntegrationChange);
    }

    private void Start()
    {
        SwitchToStreamerMode(Core.Get<TwitchService>().enabled);
    }

    private void OnTwitchIntegrationChange(E_TwitchIntegration e)
    {
        SwitchToStreamerMode(e.enabled);
    }

    private void SwitchToStreamerMode(bool enabled)
    {
        if (enabled)
        {
            GoToStreamerModePosition();
        }
        else
        {
            GoToNormalPosition();
        }
    }

    [Button]
    private void SetStreamerModePosition()
    {
        // The cast requires this transform to be a RectTransform.
        streamerModePosition = (transform as RectTransform).anchoredPosition;
        streamerModeRect = (transform as RectTransform).sizeDelta;
    }

    [Button]
    private void SetNormalPosition()
    {
        normalModePosition = (transform as RectTransform).anchoredPosition;
        normalModeRect =(transform as RectTransform).sizeDelta;
    }

    /// <summary>
    /// The stored Vector3 is assigned to the Vector2 anchoredPosition, so its z value is dropped.
    /// </summary>
    [Button]
    private void GoToStreamerModePosition()
    {
        (transform as RectTransform).anchoredPosition = streamerModePosition;
        (transform as RectTransform).sizeDelta = streamerModeRect;
    }

    [Button]
    private void GoToNormalPosition()
    {
        (transform as RectTransform).anchoredPosition = normalModePosition;
        (transform as RectTransform).sizeDelta = normalModeRect;
    }
}
