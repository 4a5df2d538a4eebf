using UnityEngine;

using TwitchChatter;

public interface ITwitchChat
{
    /// <summary>
    /// TwitchChatMessage comes from the TwitchChatter namespace, not from a local type.
    /// </summary>
    bool IsTwitchMessage();

    TwitchChatMessage GetMessage();
}
