using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class NarrationTests
{
    /// <summary>The narration box of the gameplay UI, with its header, text, background and footer.</summary>
    static NarrativeController NarrationBox()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var box = NpcScene.Inactive("Narration");
        box.AddComponent<DOTweenAnimation>().duration = 0.3f;
        box.AddComponent<FTUXComponent>();

        var footer = NpcScene.Inactive("Footer", box.transform);
        footer.AddComponent<CanvasGroup>().alpha = 0;
        var prompt = NpcScene.Child<TextMeshProUGUI>(footer.transform, "Prompt").gameObject.AddComponent<Localize>();
        var options = NpcScene.Child<NarrativeInteractionOptionsController>(footer.transform, "Options");
        var template = NpcScene.Child<Button>(options.transform, "Option");
        NpcScene.Child<TextMeshProUGUI>(template.transform, "Label").gameObject.AddComponent<Localize>();
        NpcScene.Set(options, "optionTemplate", template);
        NpcScene.Set(footer.AddComponent<FooterController>(), "playerInteractionMessajeKey", prompt, "options", options);

        var background = NpcScene.Child<Image>(box.transform, "Background");
        background.color = new Color(0, 0, 0, 0.8f);
        var narration = box.AddComponent<NarrativeController>();
        NpcScene.Set(narration, "header", NpcScene.Child<TextMeshProUGUI>(box.transform, "Header"),
            "narrativeText", NpcScene.Child<TextMeshProUGUI>(box.transform, "Text"),
            "footer", footer.GetComponent<FooterController>(), "background", background);
        box.SetActive(true);
        return narration;
    }

    static string Text(NarrativeController box, string field) => ((TextMeshProUGUI)NpcScene.Get(box, field)).text;

    /// <summary>E2: a narration with choices is written out, offers its options, and closes on the one chosen.</summary>
    [Fact]
    public void NarrationOffersItsOptionsAndClosesOnTheChosenOne()
    {
        TestGame.Boot();
        NpcScene.Gameplay();
        var box = NarrationBox();
        var finished = NpcScene.Count<E_NarrationFinished>();
        var launcher = NpcScene.Inactive("Launcher").AddComponent<NarrationOptionLauncher>();
        NpcScene.Set(launcher, "narrationText", new LocalizedString { mTerm = "narrations/options/question" }, "options", new[]
        {
            new NarrationInteractionData { prefix = "[", suffix = "]", textKey = new LocalizedString { mTerm = "narrations/options/yes" } },
            new NarrationInteractionData { prefix = "[", suffix = "]", textKey = new LocalizedString { mTerm = "narrations/options/no" } },
        });

        launcher.TriggerOptions();
        NpcScene.Wait(0.7f);
        Assert.NotEqual("Will you help the king?", Text(box, "narrativeText"));
        NpcScene.Wait(3f);
        Assert.Equal("Will you help the king?", Text(box, "narrativeText"));
        var footer = (FooterController)NpcScene.Get(box, "footer");
        Assert.True(footer.Visible);
        var options = footer.GetComponentsInChildren<Button>();
        Assert.Equal(new[] { "[Yes]", "[No]" }, System.Array.ConvertAll(options, o => o.GetComponentInChildren<TextMeshProUGUI>().text));
        Assert.Same(options[0].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal(0, finished());

        EventSystem.current.SetSelectedGameObject(options[1].gameObject);
        ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        NpcScene.Wait(1f);
        Assert.Equal(1, finished());
        Assert.False(footer.Visible);
        Assert.Equal(0f, ((Image)NpcScene.Get(box, "background")).color.a);
    }
}
