// Jobs L1-L4: streamer-mode layout, Twitch chat in game, the raffle at the telephone cabin, the chatting viewer's name.
using System.Collections.Generic;
using Atto;
using TwitchChatter;
using UnityEngine;
using Xunit;
using static Scene;

public class StreamingTests
{
    /// <summary>
    /// Changes the Twitch options and then fires the options-closed event, which makes the game
    /// apply them; persistentJoin is false unless asked for.
    /// </summary>
    static void SetTwitchOptions(bool enabled, bool persistentJoin = false)
    {
        var options = Core.Get<IOptionsService>();
        options.TwitchEnabled = enabled;
        options.TwitchChannel = "streamer";
        options.TwitchPersistentJoin = persistentJoin;
        Events.Trigger(new E_OnOptionsClosed());
    }

    /// <summary>
    /// Delivers a chat line through the client as if the given user had written it on Twitch.
    /// </summary>
    static void Say(string user, string text) => TwitchChatClient.Deliver(new TwitchChatMessage { userName = user, text = text });

    [Fact]
    public void L1_StreamerModeLayoutFollowsTheSavedTwitchOptions()
    {
        TestGame.Boot();
        var panel = new GameObject("Webcam frame", typeof(RectTransform)).AddComponent<StreamerModeUISwitcher>();
        var rect = (RectTransform)panel.transform;
        rect.anchoredPosition = new Vector2(40, 20);
        rect.sizeDelta = new Vector2(300, 200);
        // Each message records the current rect as a layout: position 40,20 with size 300×200 for
        // streamer mode, then 0,0 with size 100×100 for normal.
        panel.SendMessage("SetStreamerModePosition");
        rect.anchoredPosition = Vector2.zero;
        rect.sizeDelta = new Vector2(100, 100);
        panel.SendMessage("SetNormalPosition");
        // A stray position set before the first step is replaced by the normal layout, because
        // Twitch is still off.
        rect.anchoredPosition = new Vector2(5, 5);
        Engine.Step();
        Assert.Equal(Vector2.zero, rect.anchoredPosition);

        // With persistent join, enabling Twitch moves the panel to the streamer layout and joins
        // the channel at once.
        SetTwitchOptions(true, persistentJoin: true);
        Assert.Equal(new Vector2(40, 20), rect.anchoredPosition);
        Assert.Equal(new Vector2(300, 200), rect.sizeDelta);
        Assert.Equal("streamer", TwitchChatClient.Channel);

        // Disabling Twitch leaves the channel and restores the normal layout.
        SetTwitchOptions(false);
        Assert.Equal(Vector2.zero, rect.anchoredPosition);
        Assert.Null(TwitchChatClient.Channel);

        SetTwitchOptions(true, persistentJoin: true);
        // Saved options survive a reboot on the same data: the service comes back enabled and
        // rejoins the channel.
        Core.Get<IOptionsService>().Save();
        TestGame.Boot(sameData: true);
        Assert.True(Core.Get<TwitchService>().enabled);
        Assert.Equal("streamer", TwitchChatClient.Channel);
    }

    [Fact]
    public void L2_L3_L4_RaffleWinnerSpeaksThroughTheHeroAndKeepsTheName()
    {
        var hero = World();
        SetTwitchOptions(true);
        var chat = Chat();
        // The sprite asset lists one emote name, so Kappa in chat becomes a sprite tag.
        var emotes = Set(ScriptableObject.CreateInstance<TMPro.TMP_SpriteAsset>(), "spriteNames", new List<string> { "Kappa" });
        var catcher = Inactive("EmoteSprites");
        Set(catcher.AddComponent<EmoteSpriteAssetCatcher>(), "emoteSpriteAssetBase", emotes);
        catcher.SetActive(true);
        var twitch = Core.Get<TwitchService>();
        Assert.Same(emotes, twitch.SpriteAsset);
        new GameObject("TwitchRaffle").AddComponent<TwitchRaffleController>();
        var booth = Inactive("TelephoneCabin");
        booth.AddComponent<SpriteRenderer>();
        booth.AddComponent<BoxCollider2D>();
        Set(booth.AddComponent<TelephoneCabin>(), "background", Child<SpriteRenderer>(booth.transform));
        booth.SetActive(true);
        // Without persistent join, enabling Twitch does not join the channel, and 130 frames pass
        // with it still unjoined.
        Engine.Run(130);
        Assert.Null(TwitchChatClient.Channel);

        // The action at the cabin joins the channel and hides the hero's sprite.
        Action();
        Assert.Equal("streamer", TwitchChatClient.Channel);
        Assert.False(hero.GetComponentInChildren<SpriteRenderer>().enabled);
        // The same viewer enters twice; Space ends the raffle, and the winner becomes the chatting
        // user and the hero's name parameter.
        Say("viewer", "me!");
        Say("viewer", "me again");
        Press(KeyCode.Space);
        Assert.True(hero.GetComponentInChildren<SpriteRenderer>().enabled);
        Assert.True(twitch.HasUserChating);
        Assert.Equal("viewer", Core.Get<ILocalizationParametersService>()[LocalizationParameterKeys.hero]);

        Say("viewer", "hello Kappa");
        Engine.Run(10);
        Assert.True(chat.emoteText.gameObject.activeSelf);
        var said = chat.emoteText.GetComponent<TMPro.TextMeshProUGUI>();
        Assert.Equal("viewer: hello <sprite name=\"Kappa\">", said.text);
        Assert.Same(emotes, said.spriteAsset);
        Engine.Run(600);
        // lurker did not win, so their line leaves the chat bubble's fill at zero.
        Say("lurker", "hi");
        Engine.Run(10);
        Assert.Equal(0, chat.chatImage.fillAmount);

        var progression = Progression;
        var session = Session;
        progression.UnlockEnding(EndingTypes.StayAfk);
        session.AddRun();
        var ending = progression.EndingUnlockedInLastRun;
        // With overrideName set, SetNewRunName keeps the viewer's name while someone is chatting
        // and picks another once Twitch is off. The finally block resets the flag so it does not
        // stay set on the ending.
        ending.overrideName = true;
        try
        {
            GameplayDirector.instance.SetNewRunName();
            Assert.Equal("viewer", Core.Get<ILocalizationParametersService>()[LocalizationParameterKeys.hero]);
            SetTwitchOptions(false);
            Assert.False(twitch.HasUserChating);
            GameplayDirector.instance.SetNewRunName();
            Assert.NotEqual("viewer", Core.Get<ILocalizationParametersService>()[LocalizationParameterKeys.hero]);
        }
        finally
        {
            ending.overrideName = false;
        }
    }
}
