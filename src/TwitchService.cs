using System;
using Atto;
using TMPro;
using TwitchChatter;
using UnityEngine;

/// <summary>
/// The Twitch chat integration, kept across scenes. It is enabled while the saved Twitch options
/// turn it on for a channel; HasUserChating is true while a chat user speaks through the hero.
/// </summary>
public class TwitchService : MonoBehaviour
{
    private IOptionsService options;
    private IEventService events;

    public bool HasUserChating => UserChating != null;

    /// <summary>
    /// The viewer drawn by the last raffle, who speaks through the hero.
    /// </summary>
    public string UserChating { get; private set; }

    /// <summary>
    /// The emote sprites the chat texts draw with.
    /// </summary>
    public TMP_SpriteAsset SpriteAsset { get; set; }

    public bool SubscribersOnly => options.TwitchOnlySuscribers;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        options = Core.Get<IOptionsService>();
        events = Core.Get<IEventService>();
        events.Suscribe<E_OnOptionsClosed>(gameObject, e => FollowOptions());
        TwitchChatClient.MessageReceived += OnMessage;
        FollowOptions();
    }

    private void OnDestroy()
    {
        TwitchChatClient.MessageReceived -= OnMessage;
    }

    /// <summary>
    /// On while the options enable it for a channel. With persistent join the channel is joined at
    /// once, otherwise when the raffle asks; a joined channel follows the options' one.
    /// </summary>
    public void FollowOptions()
    {
        enabled = options.TwitchEnabled && !string.IsNullOrEmpty(options.TwitchChannel);
        if (options.TwitchPersistentJoin || TwitchChatClient.Channel != null)
            JoinChannel();
    }

    public void JoinChannel()
    {
        if (enabled && TwitchChatClient.Channel != options.TwitchChannel)
            TwitchChatClient.JoinChannel(options.TwitchChannel);
    }

    /// <summary>
    /// The viewer speaks through the hero from now on, and the hero takes the viewer's name.
    /// </summary>
    public void SetUserChating(string userName)
    {
        UserChating = userName;
        Core.Get<ILocalizationParametersService>().SetParameterByString(LocalizationParameterKeys.hero, userName);
    }

    /// <summary>
    /// The chatting viewer's messages are said by the hero, emotes and all.
    /// </summary>
    private void OnMessage(TwitchChatMessage message)
    {
        if (enabled && Hero.instance != null && string.Equals(message.userName, UserChating, StringComparison.OrdinalIgnoreCase))
            ChatManager.DisplayMessage(new LinearCalulatedTimeReadingChatDataWithEmotes(Hero.instance.gameObject, message));
    }

    private void OnEnable()
    {
        events.Trigger(new E_TwitchIntegration { enabled = true });
    }

    private void OnDisable()
    {
        TwitchChatClient.LeaveChannel();
        UserChating = null;
        events.Trigger(new E_TwitchIntegration { enabled = false });
    }
}
