using Sirenix.OdinInspector;
using System;
using TwitchChatter;
using UnityEngine;

public class LinearCalulatedTimeReadingChatDataWithEmotes : LinearCalulatedTimeReadingChatData
{
    /// <summary>
    /// Always uses the default minimum time and factor, and Undefined importance.
    /// </summary>
    public LinearCalulatedTimeReadingChatDataWithEmotes(GameObject requester, string message = "") : base(requester, message) { }

    /// <summary>
    /// A chat message as it arrives, hidden once read.
    /// </summary>
    public LinearCalulatedTimeReadingChatDataWithEmotes(GameObject requester, TwitchChatMessage msg) : base(requester, msg.text, hideAutomatically: true) { this.msg = msg; }

    /// <summary>
    /// True when built from a chat message, so callers may call GetMessage, which here returns
    /// msg instead of throwing; one built from a plain string is shown as plain text.
    /// </summary>
    public override bool IsTwitchMessage()
    {
        return msg != null;
    }

    TwitchChatMessage msg;

    public override TwitchChatMessage GetMessage()
    {
        return msg;
    }

    public override string ToString()
    {
        return base.ToString();
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
