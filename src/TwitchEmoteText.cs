using Atto;
using TMPro;
using TwitchChatter;
using UnityEngine;

/// <summary>
/// Shows a Twitch chat message as its viewer's name and text. Each word that names a sprite of the
/// TwitchService's sprite asset is drawn as that sprite.
/// </summary>
public class TwitchEmoteText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    public void SetTextWithEmotes(TwitchChatMessage message)
    {
        TMP_SpriteAsset emotes = Core.Get<TwitchService>().SpriteAsset;
        text.spriteAsset = emotes;
        string[] words = message.text.Split(' ');
        for (int i = 0; i < words.Length; i++)
            if (emotes.GetSpriteIndexFromName(words[i]) != -1)
                words[i] = $"<sprite name=\"{words[i]}\">";
        text.text = $"{message.userName}: {string.Join(" ", words)}";
    }
}
