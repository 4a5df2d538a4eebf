using I2.Loc;
using UnityEngine;
using Xunit;
using static Scene;

public class NpcTests
{
    /// <summary>E1: the hero walks up to an NPC and its line shows in the bubble, in the current language.</summary>
    [Fact]
    public void NpcSpeechBubbleShowsItsLocalizedLine()
    {
        Boot();
        var hero = Gameplay();
        var chat = Chat();
        var king = Inactive("King");
        king.AddComponent<SpriteRenderer>();
        king.AddComponent<BoxCollider2D>();
        king.AddComponent<DisplayChat>().localizedString = new LocalizedString { mTerm = "chats/king/welcome" };
        king.SetActive(true);

        king.SendMessage("OnTriggerEnter2D", hero.GetComponent<Collider2D>());
        Wait(0.5f);
        Assert.Equal("Welcome to my kingdom!", chat.text.text);
        Assert.Equal(1f, chat.chatImage.fillAmount);
        Assert.True(chat.lineRenderer.enabled);

        Atto.Core.Get<ILocalizationService>().CurrentLanguage = "es";
        Wait(0.1f);
        Assert.Equal("¡Bienvenido a mi reino!", chat.text.text);

        king.SendMessage("OnTriggerExit2D", hero.GetComponent<Collider2D>());
        Wait(0.5f);
        Assert.Equal(0f, chat.chatImage.fillAmount);
        Assert.False(chat.lineRenderer.enabled);
    }

    static NPC Npc(string name)
    {
        var go = Inactive(name);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        var npc = go.AddComponent<NPC>();
        npc.hugEndingType = EndingTypes.CrushedByOwnStuff;
        npc.stabEndingType = EndingTypes.Recursion;
        go.SetActive(true);
        return npc;
    }

    /// <summary>E3: a sword kill unlocks the NPC's milestone, leaves the sword in it and, after the slow motion, loads its ending.</summary>
    [Fact]
    public void StabbingAnNpcUnlocksItsMilestoneAndEnding()
    {
        Boot();
        Gameplay();
        Chat();
        var narrations = new System.Collections.Generic.List<string>();
        Events.Suscribe<E_Narrate>(null, e => narrations.Add(e.text));
        var npc = Npc("Juan");
        npc.onKillMilestone = MilestoneTypes.KillJuan;
        npc.lutDisplayName = "Spectre";
        var swordItem = Object.Instantiate(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Sword));

        npc.SendMessage("OnDamage", new Damage { amount = 1, item = ItemTypes.Sword, itemObject = swordItem });
        var progression = Progression;
        Assert.True(progression.IsMilestoneUnlocked(MilestoneTypes.KillJuan));
        Assert.Equal(new[] { "New palette unlocked: Spectre" }, narrations);
        Assert.Same(npc.transform, swordItem.transform.parent);
        Assert.Equal(0.1f, Time.timeScale);

        Wait(6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(progression.IsEndingUnlocked(EndingTypes.Recursion));
        Assert.Equal("6.Ending", Current);
    }

    /// <summary>E3: Mr. Hugs flies the hero to the NPC ahead: its hug loads its ending; with none, it narrates the NPC's credits text, and the pause and the collider the hug found come back when it ends.</summary>
    [Fact]
    public void HuggingAnNpcLoadsItsEndingOrNarratesItsCredits()
    {
        Boot();
        Gameplay().ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(ItemTypes.MrHugs));
        var narrations = new System.Collections.Generic.List<string>();
        Events.Suscribe<E_Narrate>(null, e => narrations.Add(e.text));
        var friend = Npc("Javi");
        friend.transform.position = new Vector3(4, 0, 0);
        friend.hugEndingType = EndingTypes.None;
        friend.creditsText = new LocalizeString { key = "narrations/credits/javi" };
        // Javi's collider sits on his body, a child.
        Object.Destroy(friend.GetComponent<BoxCollider2D>());
        var body = Child<BoxCollider2D>(friend.transform, "Body");
        Engine.Step();
        Action();
        Wait(6);
        Assert.Equal(new[] { "Javi made the music of this kingdom." }, narrations);
        Assert.False(GameplayDirector.instance.PauseDisabled);
        Assert.True(body.enabled);

        Npc("King").transform.position = new Vector3(8, 0, 0);
        Action();
        Wait(2);
        Assert.True(Progression.IsEndingUnlocked(EndingTypes.CrushedByOwnStuff));
        Assert.Equal("6.Ending", Current);
    }
}
