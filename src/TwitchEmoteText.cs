using TMPro;
using TwitchChatter;
using UnityEngine;

/// <summary>
/// Shows a Twitch chat message as its viewer's name and text. The emotes in the text are drawn by
/// the text's sprite asset.
/// </summary>
public class TwitchEmoteText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    public void SetTextWithEmotes(TwitchChatMessage message)
    {
        text.text = $"{message.userName}: {message.text}";
    }
}
