// Stand-in for TwitchChatter (namespace TwitchChatter): the Twitch chat client without a network; messages come from whoever plays the chat (TwitchChatClient.Deliver).
using System;

namespace TwitchChatter
{
    public class TwitchChatMessage
    {
        public string userName, channel, text;
        public bool isSubscriber;
    }

    public static class TwitchChatClient
    {
        /// <summary>The joined channel, null when none.</summary>
        public static string Channel { get; private set; }

        public static event Action<TwitchChatMessage> MessageReceived;

        public static void JoinChannel(string channel) => Channel = channel;

        public static void LeaveChannel() => Channel = null;

        /// <summary>Plays the chat: the message reaches the listeners while its channel (the joined one when unset) is joined.</summary>
        public static void Deliver(TwitchChatMessage message)
        {
            if (Channel == null || message.channel != null && !string.Equals(message.channel, Channel, StringComparison.OrdinalIgnoreCase))
                return;
            message.channel = Channel;
            MessageReceived?.Invoke(message);
        }
    }
}
