/*
 * Shows the localized name of the room the camera is in, and shows or hides the label through
 * events. Awake subscribes to the visibility event, the room-enter event and the localization
 * service's onLocalizeEvent. The text is then rebuilt both when the room changes and when that
 * event fires. OnDestroy removes only the localization handler.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The on-screen label naming the room the camera is in. Narrations, portals and cinematics hide
/// and show it.
/// </summary>
public class CameraZoneController : MonoBehaviour
{
    [SerializeField] GameObject zone;
    [SerializeField] TextMeshProUGUI zoneName;

    private ILocalizationService localization;
    private string currentRoom;
    private bool visible = true;

    public bool Visible
    {
        get => visible;
        set
        {
            visible = value;
            if (zone != null)
                zone.SetActive(value);
        }
    }

    void Awake()
    {
        localization = Atto.Core.Get<ILocalizationService>();
        var events = Atto.Core.Get<IEventService>();
        events.Suscribe<E_VisibleCameraZone>(gameObject, e => Visible = e.visible);
        events.Suscribe<E_CameraOnRoomEnter>(gameObject, OnRoomEnter);
        localization.onLocalizeEvent += RefreshName;
    }

    void OnDestroy()
    {
        localization.onLocalizeEvent -= RefreshName;
    }

    void OnRoomEnter(E_CameraOnRoomEnter e)
    {
        currentRoom = e.name;
        RefreshName();
    }

    void RefreshName()
    {
        // An unset or empty room name clears the label without calling the localization service.
        if (zoneName != null)
            zoneName.text = string.IsNullOrEmpty(currentRoom) ? "" : localization.GetLocalizedCameraZone(currentRoom);
    }
}
