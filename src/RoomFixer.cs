using Com.LuisPedroFonseca.ProCamera2D;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Utility component to fix rooms and apply a template to all of them. 
/// Disappear when build is done
/// </summary>
public class RoomFixer : MonoBehaviour
{
    public Room roomTemplate;

    void Start()
    {
        
    }

    /// <summary>
    /// Editor-only helper that copies the transition duration and ease from the template onto every
    /// room of ProCamera2DRooms on this object.
    /// </summary>
    [Button("Apply room template")]
    void ApplyRoomTemplate()
    {
        foreach(var room in GetComponent<ProCamera2DRooms>().Rooms)
        {
            room.TransitionDuration = roomTemplate.TransitionDuration;
            room.TransitionEaseType = roomTemplate.TransitionEaseType;
        }
    }
}
