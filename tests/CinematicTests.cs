/*
 * Tests CinematicManager end to end. The steps run in order under a letterbox, and the skip button
 * finishes a cinematic while still applying its remaining steps. Skipping also gives back camera
 * targets, rooms and narration, and conditional steps wrap other steps. The intro either takes the
 * day off or is skipped by a key. Mark and Call wrap a log entry or any action in a
 * UnityEventCinematicStep, so the order in which steps ran can be read from a list. Intro builds
 * the wake-up cinematic shared by the last two tests, whose outcome depends on whether the intro
 * text was already read.
 */
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class CinematicTests
{
    /// <summary>A step that notes its name and the time it ran.</summary>
    static UnityEventCinematicStep Mark(List<string> log, string name)
    {
        var events = new UnityEvent();
        events.AddListener(() => log.Add(name));
        return Set(new UnityEventCinematicStep(), "events", events);
    }

    /// <summary>
    /// Wraps any action as a step; Intro uses it to call methods between its steps.
    /// </summary>
    static UnityEventCinematicStep Call(UnityAction action)
    {
        var events = new UnityEvent();
        events.AddListener(action);
        return Set(new UnityEventCinematicStep(), "events", events);
    }

    static SkipCinematicButton SkipButton() => Child<SkipCinematicButton>(null, "Skip");

    /// <summary>
    /// E4: the hero enters a cinematic area and its steps run in order (parallel input and mark,
    /// narration, iterative steps, hiding the hero) under the letterbox, then control comes back.
    /// </summary>
    [Fact]
    public void CinematicAreaPlaysItsStepsInOrder()
    {
        Boot();
        var area = Inactive("CinematicArea");
        area.AddComponent<BoxCollider2D>();
        var log = new List<string>();
        var manager = area.AddComponent<CinematicManager>();
        // The parallel step walks the hero right for 1 s while logging "walk" at once; narration,
        // the iterative bow, delay and leave, and hiding the hero follow in turn.
        manager.cinematicStepList = new List<CinematicStepBase>
        {
            Set(new ParallelCinematicStep(), "cinematicSteps", new CinematicStepBase[] { new InputCinematicStep { stepKey = AutomaticInputKey.Right, duration = 1 }, Mark(log, "walk") }),
            Set(new NarrativeCinematiStep(), "text", "The king waits."),
            Set(new IterativeCinematicStep(), "cinematicSteps", new CinematicStepBase[] { Mark(log, "bow"), new DelayCinematicStep { delay = 1 }, Mark(log, "leave") }),
            new HideHeroCinematicStep(),
        };
        area.AddComponent<CinematicArea>();
        var box = NarrationBox();
        var hero = Gameplay(area, box.gameObject);
        var skip = SkipButton();
        var letterbox = Camera.main.GetComponent<LetterboxController>();

        // The hero touching the area's trigger starts the cinematic.
        area.SendMessage("OnTriggerEnter2D", hero.GetComponent<Collider2D>());
        // At 0.5 s only the parallel step has run, so the hero has moved right, the letterbox is
        // up, skip shows and pause is disabled.
        Wait(0.5f);
        Assert.Equal(new[] { "walk" }, log);
        Assert.True(hero.transform.position.x > 0);
        Assert.True(letterbox.Amount > 0);
        Assert.True(skip.Visible);
        Assert.True(GameplayDirector.instance.PauseDisabled);

        // By 3.5 s the narration text is shown and the iterative step has logged "bow" but is
        // still in its 1 s delay.
        Wait(3f);
        Assert.Equal("The king waits.", ((TextMeshProUGUI)Get(box, "narrativeText")).text);
        Assert.Equal(new[] { "walk", "bow" }, log);
        // After a further 1.5 s "leave" is logged and the cinematic has ended: the hero is hidden,
        // the letterbox is at 0, skip is hidden and pause is allowed again.
        Wait(1.5f);
        Assert.Equal(new[] { "walk", "bow", "leave" }, log);
        Assert.False(hero.spriteRenderer.enabled);
        Assert.Equal(0f, letterbox.Amount);
        Assert.False(skip.Visible);
        Assert.False(GameplayDirector.instance.PauseDisabled);
    }

    /// <summary>E4: the skip button ends a skippable cinematic at once, still applying its later steps.</summary>
    [Fact]
    public void SkipButtonSkipsTheCinematic()
    {
        Boot();
        var owner = Inactive("Cinematic");
        var log = new List<string>();
        var manager = owner.AddComponent<CinematicManager>();
        // A 100 s delay means only the skip can end this cinematic within the test.
        manager.cinematicStepList = new List<CinematicStepBase> { Mark(log, "start"), new DelayCinematicStep { delay = 100 }, Mark(log, "end") };
        Gameplay(owner);
        NewEventSystem();
        var skip = SkipButton();
        var revealed = Count<E_CameraTransitionEnter>();
        var finished = false;

        manager.PlayCinematic(() => finished = true);
        Wait(1f);
        Assert.Equal(new[] { "start" }, log);
        // The click lands during the delay; "end" is still logged, the completion callback runs
        // and exactly one camera transition enter is raised.
        skip.OnPointerClick(new PointerEventData(EventSystem.current));
        Wait(0.1f);
        Assert.True(manager.Skipped);
        Assert.True(finished);
        Assert.Equal(new[] { "start", "end" }, log);
        Assert.Equal(1, revealed());
        Assert.False(skip.Visible);
    }

    /// <summary>
    /// E4: the camera flies to a waypoint with that waypoint's ease; a skip gives the camera back its
    /// targets, rooms and boundaries, clears the narration box, and reaches only the cinematic playing.
    /// </summary>
    [Fact]
    public void SkipsGiveBackWhatTheCinematicTook()
    {
        Boot();
        var tower = Node(null, "Tower");
        tower.position = new Vector3(10, 0, 0);
        var flight = Inactive("Flight").AddComponent<CinematicManager>();
        // The camera flies to the tower at x = 10 over 2 s with a linear ease, so after 1 s it is
        // near the middle of the way.
        flight.cinematicStepList = new List<CinematicStepBase> { Set(new CameraMovementCinematicStep(), "roomsToRemove", new[] { "Hall" }, "toOrigPositionTime", 2f,
            "wayPoints", new[] { new CameraMovementWaypoint { transform = tower, size = 5, time = 2, ease = Ease.Linear } }) };
        var talk = Inactive("Talk").AddComponent<CinematicManager>();
        talk.cinematicStepList = new List<CinematicStepBase> { Set(new NarrativeCinematiStep(), "text", "The king waits.") };
        var box = NarrationBox();
        var hero = Gameplay(flight.gameObject, talk.gameObject, box.gameObject);
        var camera = ProCamera2D.Instance;
        // The hero is the camera's only target and "Hall" is the room the flight removes, so the
        // skip must restore both.
        camera.AddCameraTarget(hero.transform);
        var rooms = camera.GetComponent<ProCamera2DRooms>();
        rooms.Rooms.Add(new Room { ID = "Hall" });
        var skip = SkipButton();
        var exits = Count<E_CameraTransitionExit>();

        flight.Play();
        Wait(1f);
        Assert.InRange(camera.transform.position.x, 4f, 6f);
        Assert.Empty(camera.CameraTargets);
        Click(skip);
        Wait(0.1f);
        Assert.Same(hero.transform, Assert.Single(camera.CameraTargets).TargetTransform);
        Assert.NotNull(rooms.GetRoom("Hall"));
        Assert.True(rooms.enabled && camera.GetComponent<ProCamera2DNumericBoundaries>().enabled);

        // The second cinematic only narrates; skipping it is the second skip, giving two
        // transition exits, and clears the narration box background to alpha 0.
        talk.Play();
        Wait(1f);
        Click(skip);
        Wait(0.5f);
        Assert.Equal(2, exits());
        Assert.Equal(0f, ((Image)Get(box, "background")).color.a);
    }

    /// <summary>
    /// E4: conditional steps whose requirements pass run their wrapped step: a trigger-only one lets
    /// the cinematic go on at once, a delay lasts its time.
    /// </summary>
    [Fact]
    public void ConditionalStepsRunTheirStepAsItIs()
    {
        Boot();
        var owner = Inactive("Cinematic");
        var log = new List<string>();
        var manager = owner.AddComponent<CinematicManager>();
        manager.playOnAwake = true;
        manager.cinematicStepList = new List<CinematicStepBase>
        {
            new ConditionalCinematicStep { cinematicStep = Set(new NarrativeCinematiStep { triggerOnly = true }, "text", "The king waits.") },
            Mark(log, "told"),
            new ConditionalCinematicStep { cinematicStep = new DelayCinematicStep { delay = 1 } },
            Mark(log, "waited"),
        };
        Gameplay(owner, NarrationBox().gameObject);
        Wait(0.5f);
        Assert.Equal(new[] { "told" }, log);
        Wait(1f);
        Assert.Equal(new[] { "told", "waited" }, log);
    }

    /// <summary>The intro: a bed, an ambience area and the cinematic that wakes the hero up.</summary>
    static InitialCinematicReferences Intro(List<string> log)
    {
        var go = Inactive("InitialCinematic");
        var manager = go.AddComponent<CinematicManager>();
        var intro = go.AddComponent<InitialCinematicReferences>();
        // The bed starts inactive; the intro shows it when it begins.
        Set(intro, "kingdomAmbient", Child<BoxCollider2D>(null, "KingdomAmbient"), "fullBed", Inactive("FullBed"));
        // The log gets "awake" only after an input is received, the ending counter is cancelled
        // and the director is told the intro ended.
        manager.cinematicStepList = new List<CinematicStepBase>
        {
            Set(new LonkAwakenCinematicStep(), "timePassedKey", new LocalizedString { mTerm = "narrations/initial/timepassed" },
                "pressAnyKey", new LocalizedString { mTerm = "narrations/initial/pressanykey" }),
            new WaitInputCinematicStep(),
            Call(intro.CancelEndingCounter),
            Call(() => GameplayDirector.instance.SetInitialCinematicEnded()),
            Mark(log, "awake"),
        };
        return intro;
    }

    /// <summary>C6: on a first run the intro cannot be skipped, and idling in bed for 300 s takes the day off.</summary>
    [Fact]
    public void IdlingThroughTheIntroTakesTheDayOff()
    {
        Boot();
        var log = new List<string>();
        var intro = Intro(log);
        var box = NarrationBox();
        Gameplay(box.gameObject, intro.gameObject);
        // On a first run, after 4 s the header reads the first day, the bed is shown and the intro
        // component is disabled, so no key is taken.
        Wait(4f);
        Assert.Equal("Year 1, day 1", ((TextMeshProUGUI)Get(box, "header")).text);
        Assert.True(((GameObject)Get(intro, "fullBed")).activeSelf);
        Assert.False(intro.enabled);

        // With no input for 300 s, nothing is logged and the day-off ending takes the game to the
        // ending scene.
        Engine.Run(300, 1f);
        Assert.Empty(log);
        Assert.True(Progression.IsEndingUnlocked(EndingTypes.TakeTheDayOff));
        Assert.Equal("6.Ending", Current);
    }

    /// <summary>C6: once the intro text has been read, any key skips the intro and the day-off counter stops.</summary>
    [Fact]
    public void AnyKeySkipsAnIntroAlreadyRead()
    {
        Boot();
        var lastEnding = Progression.EndingUnlockedInLastRun.endingType;
        // Marking the last run's ending text as read keeps the intro enabled, so a key can skip
        // it.
        Session.SetCinematicTextReaded(lastEnding);
        var log = new List<string>();
        var intro = Intro(log);
        Gameplay(NarrationBox().gameObject, intro.gameObject);
        var ended = Count<E_InitialCinematicEnded>();
        Wait(0.2f);
        Assert.True(intro.enabled);

        // Space is held for a single step and then released.
        Input.SetKey(KeyCode.Space, true);
        Engine.Step();
        Input.SetKey(KeyCode.Space, false);
        Wait(0.5f);
        Assert.Equal(new[] { "awake" }, log);
        Assert.Equal(1, ended());
        Assert.False(intro.enabled);

        // The counter was cancelled, so 300 s later no day-off ending is unlocked and the game
        // stays in gameplay.
        Engine.Run(300, 1f);
        Assert.False(Progression.IsEndingUnlocked(EndingTypes.TakeTheDayOff));
        Assert.Equal("5.Gameplay", Current);
    }
}
