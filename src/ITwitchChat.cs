using UnityEngine;

using static TwitchChatter;

public interface ITwitchChat
{
    /// <summary>
    /// TwitchChatMessage comes from the static import of TwitchChatter, not from a local type.
    /// </summary>
    bool IsTwitchMessage();

    TwitchChatMessage GetMessage();
}
