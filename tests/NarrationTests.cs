/*
 * Drives the narration box end to end: a NarrationOptionLauncher sends text, the box writes it out
 * over time, the footer offers option buttons, and E_NarrationFinished events are counted to tell
 * when a narration has closed. Each test builds the box with NarrationBox, hands it and any
 * cinematic to Gameplay, and only then triggers the launcher; private text fields are read through
 * Get. The cases cover choosing an option, a cinematic narration arriving while another is
 * written, a choice whose action opens a new narration, and writing speed per save slot.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class NarrationTests
{
    /// <summary>
    /// Reads the text currently shown by one of the box's private TextMeshProUGUI fields, picked by
    /// field name.
    /// </summary>
    static string Text(NarrativeController box, string field) => ((TextMeshProUGUI)Get(box, field)).text;

    /// <summary>E2: a narration with choices is written out, offers its options, and closes on the one chosen.</summary>
    [Fact]
    public void NarrationOffersItsOptionsAndClosesOnTheChosenOne()
    {
        Boot();
        var box = NarrationBox();
        Gameplay(box.gameObject);
        // The counter is made before the launcher fires, so every finish from here on is counted.
        var finished = Count<E_NarrationFinished>();
        var launcher = Inactive("Launcher").AddComponent<NarrationOptionLauncher>();
        string chosen = null;
        // Both options wrap their localised text in [ and ], which is why the buttons are expected
        // to read [Yes] and [No].
        var yes = new NarrationInteractionData { prefix = "[", suffix = "]", textKey = new LocalizedString { mTerm = "narrations/options/yes" }, onChosen = new UnityEngine.Events.UnityEvent() };
        var no = new NarrationInteractionData { prefix = "[", suffix = "]", textKey = new LocalizedString { mTerm = "narrations/options/no" }, onChosen = new UnityEngine.Events.UnityEvent() };
        yes.onChosen.AddListener(() => chosen = "yes");
        no.onChosen.AddListener(() => chosen = "no");
        Set(launcher, "narrationText", new LocalizedString { mTerm = "narrations/options/question" }, "options", new[] { yes, no });

        launcher.TriggerOptions();
        // At 0.7 the question is still being written, so the full sentence mustn't show yet; after
        // 3 more it must be complete.
        Wait(0.7f);
        Assert.NotEqual("Will you help the king?", Text(box, "narrativeText"));
        Wait(3f);
        Assert.Equal("Will you help the king?", Text(box, "narrativeText"));
        var footer = (FooterController)Get(box, "footer");
        Assert.True(footer.Visible);
        var options = footer.GetComponentsInChildren<Button>();
        Assert.Equal(new[] { "[Yes]", "[No]" }, System.Array.ConvertAll(options, o => o.GetComponentInChildren<TextMeshProUGUI>().text));
        // The first option starts selected, so a keyboard or gamepad submit works without a click.
        Assert.Same(options[0].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal(0, finished());

        EventSystem.current.SetSelectedGameObject(options[1].gameObject);
        // Selecting the second button and sending a submit event to it mimics choosing No from the
        // keyboard.
        ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        Wait(1f);
        Assert.Equal(1, finished());
        Assert.Equal("no", chosen);
        Assert.False(footer.Visible);
        Assert.Equal(0f, ((Image)Get(box, "background")).color.a);
    }

    /// <summary>The intro cinematic: its narration has a header and a key prompt.</summary>
    static CinematicManager Intro()
    {
        var manager = Inactive("Intro").AddComponent<CinematicManager>();
        // A one-step cinematic whose LonkAwakenCinematicStep holds the header (time passed) and
        // press-any-key terms; it is returned inactive like the other objects handed to Gameplay.
        manager.cinematicStepList = new System.Collections.Generic.List<CinematicStepBase> { Set(new LonkAwakenCinematicStep(),
            "timePassedKey", Term("narrations/initial/timepassed"), "pressAnyKey", Term("narrations/initial/pressanykey")) };
        return manager;
    }

    /// <summary>E2: a narration arriving while another one is written replaces it, and shows its header.</summary>
    [Fact]
    public void ANarrationArrivingMidWayReplacesTheOneBeingWritten()
    {
        Boot();
        var box = NarrationBox();
        var intro = Intro();
        Gameplay(box.gameObject, intro.gameObject);
        var launcher = Set(Inactive("Launcher").AddComponent<NarrationOptionLauncher>(),
            "narrationText", Term("narrations/hints/castle"), "options", new NarrationInteractionData[0]);
        var finished = Count<E_NarrationFinished>();

        launcher.TriggerOptions();
        // The hint has been writing for 1 when the intro plays; the intro's narration replaces it,
        // and the replaced hint counts as one finish.
        Wait(1f);
        intro.Play();
        Wait(6f);
        var header = (TextMeshProUGUI)Get(box, "header");
        Assert.True(header.gameObject.activeSelf);
        // The header must show the intro's time-passed text, and the body is whatever Session
        // gives as the cinematic text.
        Assert.Equal("Year 1, day 1", header.text);
        Assert.Equal(Session.GetCinematicText(), Text(box, "narrativeText"));
        Assert.Equal(1, finished());
    }

    /// <summary>E2: a choice that opens a narration with its prompt shown keeps the prompt and the letterbox.</summary>
    [Fact]
    public void AChoiceOpeningANarrationKeepsItsPromptAndLetterbox()
    {
        Boot();
        Session.SetCinematicTextReaded(Progression.EndingUnlockedInLastRun.endingType);
        var box = NarrationBox();
        var intro = Intro();
        Gameplay(box.gameObject, intro.gameObject);
        var sleep = new NarrationInteractionData { textKey = Term("narrations/options/yes"), onChosen = new UnityEngine.Events.UnityEvent() };
        // Choosing the only option plays the intro, so closing this narration and opening the
        // intro's happen together; the new one must win, keeping the footer and the letterbox.
        sleep.onChosen.AddListener(intro.Play);
        var launcher = Set(Inactive("Launcher").AddComponent<NarrationOptionLauncher>(), "narrationText", Term("narrations/options/question"), "options", new[] { sleep });

        launcher.TriggerOptions();
        Wait(4f);
        var footer = (FooterController)Get(box, "footer");
        Click(footer.GetComponentInChildren<Button>());
        Wait(1f);
        Assert.True(footer.Visible);
        Assert.True(footer.gameObject.activeSelf);
        Assert.True(Camera.main.GetComponent<LetterboxController>().Amount > 0);
    }

    /// <summary>G3: a narration is written faster in the slot whose text speed is higher.</summary>
    [Fact]
    public void NarrationIsWrittenAtTheSlotsTextSpeed()
    {
        Boot();
        var slots = Atto.Core.Get<ISaveSlotService>();
        var options = Atto.Core.Get<ISlotOptionsService>();
        // Slot 1 is saved with a text speed scale of 3, while slot 2 keeps its default; the box is
        // built after switching to slot 2.
        slots.CurrentSlot = 1;
        options.SetTextSpeedScale(3f);
        options.Save();
        slots.CurrentSlot = 2;
        var box = NarrationBox();
        Gameplay(box.gameObject);
        var launcher = Set(Inactive("Launcher").AddComponent<NarrationOptionLauncher>(),
            "narrationText", Term("narrations/hints/castle"), "options", new NarrationInteractionData[0]);
        var finished = Count<E_NarrationFinished>();
        // Counts frames from triggering the hint until one more E_NarrationFinished arrives,
        // giving up at 1000 frames so a narration that never finishes can't hang the test.
        int Frames()
        {
            var start = Time.frameCount;
            var done = finished() + 1;
            launcher.TriggerOptions();
            while (finished() < done && Time.frameCount - start < 1000)
                Engine.Step();
            return Time.frameCount - start;
        }

        // Slot 2 is measured first; switching to slot 1 must make the same hint finish in fewer
        // frames.
        var slow = Frames();
        slots.CurrentSlot = 1;
        Assert.True(Frames() < slow);
    }
}
