using UnityEngine;

/// <summary>
/// The Twitch chat integration, kept across scenes. HasUserChating is true while a chat user
/// speaks through a character.
/// </summary>
public class TwitchService : MonoBehaviour
{
    public bool HasUserChating { get; set; }
}
