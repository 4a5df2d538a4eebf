using I2.Loc;
using UnityEngine;
using Xunit;

public class NpcTests
{
    /// <summary>E1: the hero walks up to an NPC and its line shows in the bubble, in the current language.</summary>
    [Fact]
    public void NpcSpeechBubbleShowsItsLocalizedLine()
    {
        TestGame.Boot();
        var hero = NpcScene.Gameplay();
        var chat = NpcScene.Chat();
        var king = NpcScene.Inactive("King");
        king.AddComponent<SpriteRenderer>();
        king.AddComponent<BoxCollider2D>();
        king.AddComponent<DisplayChat>().localizedString = new LocalizedString { mTerm = "chats/king/welcome" };
        king.SetActive(true);

        king.SendMessage("OnTriggerEnter2D", hero.GetComponent<Collider2D>());
        NpcScene.Wait(0.5f);
        Assert.Equal("Welcome to my kingdom!", chat.text.text);
        Assert.Equal(1f, chat.chatImage.fillAmount);
        Assert.True(chat.lineRenderer.enabled);

        Atto.Core.Get<ILocalizationService>().CurrentLanguage = "es";
        NpcScene.Wait(0.1f);
        Assert.Equal("¡Bienvenido a mi reino!", chat.text.text);

        king.SendMessage("OnTriggerExit2D", hero.GetComponent<Collider2D>());
        NpcScene.Wait(0.5f);
        Assert.Equal(0f, chat.chatImage.fillAmount);
        Assert.False(chat.lineRenderer.enabled);
    }
}
