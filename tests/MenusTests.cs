/*
 * Builds the boot scenes by hand, with the same inactive-then-activate pattern, and drives them
 * with clicks, key presses and waits. BuildInitialScreen, BuildTitle and BuildLoading return
 * holders or text readers that the tests assert on. PlayInSlot seeds progression in a slot, and
 * Saved reads a stored value back. Several tests reboot with sameData: true to check that choices
 * survive a restart. Scene changes are observed through Current.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Atto;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Scene;

/// <summary>Boot flow and menus: first-launch panels, title, save slots, loading screen, arcade mode.</summary>
public class MenusTests
{
    /// <summary>
    /// Holds the built initial-screen pieces so tests can click them and check which panel is
    /// shown.
    /// </summary>
    class FirstLaunch
    {
        public InitialScreenDirector director;
        public LanguageSelectionController languages;
        public Button ok;
        public ScreamerWarningTextController screamers;
    }

    /// <summary>The 1.InitialScreen scene: the director with its two queued panels and the camera transition.</summary>
    static FirstLaunch BuildInitialScreen()
    {
        var s = new FirstLaunch();
        var root = Inactive("InitialScreen");
        var transition = root.AddComponent<ProCamera2DTransitionsFX>();
        var templates = Inactive("Templates", root.transform);
        var flag = Child<FlagCellController>(templates.transform, "Flag");
        Set(flag, "flag", Child<Image>(flag.transform, "Picture"));

        var languages = new GameObject("LanguageSelection");
        languages.transform.SetParent(root.transform, false);
        s.ok = Child<Button>(languages.transform, "OK");
        s.languages = Set(languages.AddComponent<LanguageSelectionController>(), "canvasGroup", languages.AddComponent<CanvasGroup>(),
            "languagesParent", Node(languages.transform, "Flags"), "flagCell", flag, "okButton", s.ok);

        var warning = new GameObject("ScreamerWarning");
        warning.transform.SetParent(root.transform, false);
        s.screamers = warning.AddComponent<ScreamerWarningTextController>();
        // Allow is option 0 and deny is option 1. A2 invokes index 1, so it exercises
        // DeactivateScreamers.
        var allow = new NarrationInteractionData { textKey = Term("ui/screamers/allow"), onChosen = new UnityEngine.Events.UnityEvent() };
        var deny = new NarrationInteractionData { textKey = Term("ui/screamers/deny"), onChosen = new UnityEngine.Events.UnityEvent() };
        allow.onChosen.AddListener(s.screamers.ActivateScreamers);
        deny.onChosen.AddListener(s.screamers.DeactivateScreamers);
        Set(warning.GetComponent<NarrationOptionLauncher>(), "narrationText", Term("ui/screamers/warning"), "options", new[] { allow, deny });

        s.director = Set(root.AddComponent<InitialScreenDirector>(), "transition", transition);
        // The director's panel map is keyed by a private nested enum. The keys are therefore
        // parsed by name through reflection and filled in before the root is activated.
        var panels = (IDictionary)Get(s.director, "panels");
        var state = typeof(InitialScreenDirector).GetNestedType("InitialScreenState", BindingFlags.NonPublic);
        panels[Enum.Parse(state, "LangSelect")] = s.languages;
        panels[Enum.Parse(state, "ScreamersPreventSelection")] = s.screamers;
        root.SetActive(true);
        return s;
    }

    [Fact]
    public void A1_LanguagePickedOnFirstLaunchIsSavedAndNotAskedAgain()
    {
        TestGame.Boot();
        var s = BuildInitialScreen();
        Engine.Step();
        Assert.True(s.languages.gameObject.activeSelf);
        var flags = s.languages.GetComponentsInChildren<FlagCellController>();
        // The flag cells are created from the template in language order, English first and then
        // Spanish.
        Assert.Equal(new[] { "en", "es" }, flags.Select(f => ((Image)Get(f, "flag")).sprite.name));

        // Clicking the second flag picks Spanish. OK then confirms it, and the screamer question
        // replaces the language panel.
        Click(flags[1].GetComponent<ButtonContentPusher>());
        Click(s.ok);
        Wait(1f);
        Assert.Equal("es", Core.Get<ILocalizationService>().CurrentLanguage);
        Assert.False(s.languages.gameObject.activeSelf);
        Assert.True(s.screamers.gameObject.activeSelf);

        // After a reboot on the same data, the language is remembered and a new initial screen
        // skips the language panel.
        TestGame.Boot(sameData: true);
        Assert.Equal("es", Core.Get<ILocalizationService>().CurrentLanguage);
        var next = BuildInitialScreen();
        Engine.Step();
        Assert.False(next.languages.gameObject.activeSelf);
        Assert.True(next.screamers.gameObject.activeSelf);
    }

    [Fact]
    public void A1_OkPressedTwiceStillAsksAboutScreamers()
    {
        TestGame.Boot();
        var s = BuildInitialScreen();
        Engine.Step();
        // OK is clicked twice with no flag chosen. The flow must still reach the screamer question
        // and stay in 1.InitialScreen.
        Click(s.ok);
        Click(s.ok);
        Wait(3f);
        Assert.True(s.screamers.gameObject.activeSelf);
        Assert.Equal("1.InitialScreen", Current);
    }

    [Fact]
    public void A2_ScreamerChoiceIsSavedAndTheFirstLaunchEndsOnTitle()
    {
        TestGame.Boot();
        var s = BuildInitialScreen();
        E_Narrate narration = null;
        // The last narration raised on the director is captured to inspect its text and options.
        Events.Suscribe<E_Narrate>(s.director.gameObject, e => narration = e);
        Engine.Step();
        Click(s.languages.GetComponentInChildren<ButtonContentPusher>());
        Click(s.ok);
        Wait(1f);
        Assert.True(s.screamers.gameObject.activeSelf);
        Assert.Equal("This game has screamers. Do you allow them?", narration.text);
        Assert.True(narration.forceOptions);
        Assert.Equal(2, narration.narrationInteraction.GetInteractions().Length);

        // Invoking option 1 denies screamers, which ends the first launch on the title.
        narration.narrationInteraction.GetInteractions()[1].onChosen.Invoke();
        Wait(1f);
        Assert.Equal("2.Title", Current);

        TestGame.Boot(sameData: true);
        // After a reboot the denial is persisted, and the initial screen goes straight to the
        // title.
        Assert.False(Core.Get<IMainDatabaseOptionsService>().ScreamersAllowed);
        BuildInitialScreen();
        Engine.Step();
        Assert.Equal("2.Title", Current);
    }

    /// <summary>
    /// Holds the built title pieces that the title tests press, click and inspect.
    /// </summary>
    class Title
    {
        public TitleDirector director;
        public GameObject pressStart;
        public OptionsController options;
        public SavePanelController panel;
        public SaveSlotController noSave;
    }

    /// <summary>The 2.Title scene: title director, options menu, and the save panel with its slot prefab.</summary>
    static Title BuildTitle()
    {
        var t = new Title();
        NewEventSystem();
        var root = Inactive("Title");
        root.AddComponent<AudioSource>();
        t.pressStart = Node(root.transform, "PressStart").gameObject;
        t.director = root.AddComponent<TitleDirector>();
        t.director.fader = Child<Image>(root.transform, "Fader");
        t.director.optionsButton = Child<Button>(root.transform, "OptionsButton");
        t.director.canvasGroup = root.AddComponent<CanvasGroup>();
        t.director.pressStartText = t.pressStart;
        t.director.logoTween = Child<DOTweenAnimation>(root.transform, "Logo");
        t.director.savePanelTween = Child<DOTweenAnimation>(root.transform, "SavePanel");
        t.options = Options(root.transform);

        var templates = Inactive("Prefabs", root.transform);
        // The without-saving slot sits directly under the root and stays visible. The regular slot
        // template lives under the inactive Prefabs node.
        t.noSave = Slot(root.transform, "NoSaveSlot", true);
        var panel = Node(root.transform, "Slots").gameObject;
        var tool = Child<Button>(root.transform, "HeroTool");
        tool.gameObject.AddComponent<AppLauncher>();
        t.panel = Set(panel.AddComponent<SavePanelController>(), "slotPrefab", Slot(templates.transform, "Slot", true),
            "slotWithoutSave", t.noSave, "heroToolButton", tool);
        root.SetActive(true);
        return t;
    }

    /// <summary>
    /// Deactivates the node before adding the controller so every field is set before its start-up
    /// code runs, then reactivates it.
    /// </summary>
    static SaveSlotController Slot(Transform parent, string name, bool saveable)
    {
        var go = Node(parent, name).gameObject;
        go.SetActive(false);
        Child<Image>(go.transform, "Frame");
        go.AddComponent<FTUXComponent>();
        var slot = Set(go.AddComponent<SaveSlotController>(), "slotNumberText", Text(go.transform, "Number"),
            "progressText", Text(go.transform, "Progress"), "dateText", Text(go.transform, "Date"),
            "button", Child<Image>(go.transform, "Button").gameObject.AddComponent<Button>(), "newGameLabel", Term("ui/saveslots/newgame"),
            "noSaveLabel", Term("ui/saveslots/nosave"), "isSaveableSlot", saveable);
        go.SetActive(true);
        return slot;
    }

    static string SlotText(SaveSlotController slot, string field) => ((TextMeshProUGUI)Get(slot, field)).text;

    /// <summary>Unlocks an ending in a slot, as a finished run does.</summary>
    static void PlayInSlot(int slot, EndingTypes ending)
    {
        Core.Get<ISaveSlotService>().CurrentSlot = slot;
        Progression.Reload();
        Progression.UnlockEnding(ending);
    }

    /// <summary>
    /// The value changes only if Done calls back before the method returns. Otherwise the fallback
    /// comes back, so these checks expect Load to complete at once in tests.
    /// </summary>
    static T Saved<T>(int slot, string key, T fallback)
    {
        T value = fallback;
        Core.Get<ISaveSlotService>().Load(slot, key, fallback).Done(v => value = v);
        return value;
    }

    [Fact]
    public void A3_TitlePressStartBackOptionsAndQuit()
    {
        TestGame.Boot();
        Core.Get<ISceneService>().GoToTitle();
        var t = BuildTitle();
        Wait(0.5f);
        Assert.True(t.pressStart.activeSelf);

        // Return hides the press-start prompt. Opening options then makes the title's canvas group
        // non-interactive.
        Press(KeyCode.Return);
        Assert.False(t.pressStart.activeSelf);
        Click(t.director.optionsButton);
        Assert.True(t.options.Visible);
        Assert.False(t.director.canvasGroup.interactable);
        var closed = false;
        Events.Suscribe<E_OnOptionsClosed>(t.director.gameObject, e => closed = true);
        Press("Cancel");
        Assert.True(closed);
        Assert.False(t.options.Visible);
        Assert.True(t.director.canvasGroup.interactable);

        // Each Cancel steps back one level: first options close, then press start returns, then
        // the third Cancel requests quitting.
        Press("Cancel");
        Wait(0.5f);
        Assert.True(t.pressStart.activeSelf);
        Press("Cancel");
        Wait(1f);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void A4_PickASaveSlotToContinueOrStartANewGame()
    {
        TestGame.Boot();
        PlayInSlot(1, EndingTypes.StayAfk);
        Core.Get<ISceneService>().GoToTitle();
        var t = BuildTitle();
        EndCameraTransitions(t.director.gameObject);
        Wait(0.5f);
        var slots = t.panel.GetComponentsInChildren<SaveSlotController>();
        // The panel is expected to build eight slots. Slot index 1 is labelled #2, and empty slot
        // 0 offers a new game.
        Assert.Equal(8, slots.Length);
        Assert.Equal("New game", SlotText(slots[0], "dateText"));
        Assert.Equal("#2: Hero", SlotText(slots[1], "slotNumberText"));
        Assert.Equal("Play without saving", SlotText(t.noSave, "dateText"));

        Press(KeyCode.Return);
        // Choosing the slot that has progress opens the gallery in its full, not gallery-only,
        // view.
        Click((Button)Get(slots[1], "button"));
        Assert.Equal("3.Gallery", Current);
        Assert.False(Core.Get<ISceneService>().GalleryOnlyView);

        Core.Get<ISceneService>().GoToTitle();
        t = BuildTitle();
        EndCameraTransitions(t.director.gameObject);
        Wait(0.5f);
        Press(KeyCode.Return);
        // Choosing empty slot 0 starts a new game. It goes to 4.Loading, selects slot 0 and saves
        // TimeAttack as true, and the selected slot survives a reboot.
        Click((Button)Get(t.panel.GetComponentsInChildren<SaveSlotController>()[0], "button"));
        Assert.Equal("4.Loading", Current);
        Assert.Equal(0, Core.Get<ISaveSlotService>().CurrentSlot);
        Assert.True(Saved(0, "TimeAttack", false));
        TestGame.Boot(sameData: true);
        Assert.Equal(0, Core.Get<ISaveSlotService>().CurrentSlot);
    }

    [Fact]
    public void A5_HoldingDeleteErasesTheSelectedSlotOnly()
    {
        TestGame.Boot();
        PlayInSlot(1, EndingTypes.StayAfk);
        PlayInSlot(2, EndingTypes.FallIntoLava);
        Core.Get<ISceneService>().GoToTitle();
        var t = BuildTitle();
        Wait(0.5f);
        Press(KeyCode.Return);
        var slot = t.panel.GetComponentsInChildren<SaveSlotController>()[1];
        EventSystem.current.SetSelectedGameObject(((Button)Get(slot, "button")).gameObject);

        // Delete is held down with slot 1's button selected. After five seconds slot 1 still holds
        // its one ending.
        Input.SetKey(KeyCode.Delete, true);
        Wait(5f);
        Assert.Single(Saved(1, ProgressionSaveKeys.UNLOCKED_ENDINGS, new System.Collections.Generic.List<EndingTypes>()));
        // At 10.2 seconds of holding, slot 1 is emptied while slot 2 keeps its data. The slot's
        // texts return to "New game" with no progress.
        Wait(5.2f);
        Input.SetKey(KeyCode.Delete, false);
        Engine.Step();

        var empty = true;
        Core.Get<ISaveSlotService>().IsSlotEmpty(1).Done(e => empty = e);
        Assert.True(empty);
        Core.Get<ISaveSlotService>().IsSlotEmpty(2).Done(e => empty = e);
        Assert.False(empty);
        Assert.Equal("New game", SlotText(slot, "dateText"));
        Assert.Equal("", SlotText(slot, "progressText"));
    }

    [Fact]
    public void A6_LoadingScreenTellsTheDaysPassedAndThePlayersShare()
    {
        TestGame.Boot();
        Core.Get<ISceneService>().GoToGamePlay();
        var info = BuildLoading();
        Engine.Step();
        // With no finished run, the time text is empty and the percentage text reads "Loading...".
        Assert.Equal("", info.timeInLastRun());
        Assert.Equal("Loading...", info.percentage());

        PlayInSlot(0, EndingTypes.PrincessToDesertGate);
        Core.Get<ISceneService>().GoToGamePlay();
        info = BuildLoading();
        Engine.Step();
        // After an ending in slot 0, the day count shows, and the share is wrapped in #FF0000,
        // which is Color.red set as percentageColor.
        Assert.Equal("3 day(s) later...", info.timeInLastRun());
        Assert.Matches(@"^<color=#FF0000>[0-9.]+%</color> of players got this far$", info.percentage());
        Assert.Equal("4.Loading", Current);
        Wait(3f);
        Assert.Equal("5.Gameplay", Current);
    }

    /// <summary>The 4.Loading scene: the director that loads gameplay and the statistics texts.</summary>
    static (Func<string> timeInLastRun, Func<string> percentage) BuildLoading()
    {
        var root = Inactive("Loading");
        root.AddComponent<FTUXComponent>();
        var director = root.AddComponent<LoadingDirector>();
        director.fadeInAnimation = Child<DOTweenAnimation>(root.transform, "Fade");
        director.fadeInAnimation.duration = 0.5f;
        director.delayAfterLoadComplete = 1f;
        // A flat curve at 1 over the whole range, used for the loading delay progression.
        director.loadingDelayProgression = AnimationCurve.Linear(0, 1, 1, 1);
        var time = Text(root.transform, "TimeInLastRun");
        var players = Text(root.transform, "Players");
        Set(root.AddComponent<LoadingInformationController>(), "timeInLastRun", time, "playersEndingsUnlockedPercentage", players,
            "percentageColor", Color.red, "endingRepeatedTimeKey", Term("ui/loading/endingrepeated"),
            "playersPercentageKey", Term("ui/loading/playerspercentage"), "yearsLaterKey", Term("ui/loading/yearslater"),
            "monthsLaterKey", Term("ui/loading/monthslater"), "weeksLaterKey", Term("ui/loading/weekslater"),
            "daysLaterKey", Term("ui/loading/dayslater"), "noDaysKey", Term("ui/loading/notime"));
        root.SetActive(true);
        // The returned functions read the texts on each call, so callers see the values current at
        // assertion time.
        return (() => time.text, () => players.text);
    }

    [Fact]
    public void A9_ArcadeModeGoesBackToTitleAfterIdleTime()
    {
        TestGame.Boot();
        Core.Get<ISceneService>().GoToGallery(false);
        var go = Inactive("Arcade");
        // The arcade object survives scene loads so it can send the game back to the title from
        // any scene.
        UnityEngine.Object.DontDestroyOnLoad(go);
        Set(go.AddComponent<UITimer>(), "defaultTimeout", 3f, "timerImage", Child<Image>(go.transform));
        go.AddComponent<ArcadeModeTimeout>();
        go.SetActive(true);
        Wait(2f);
        // The Space press at 2 seconds restarts the three-second timeout. Two seconds later the
        // gallery remains. At 3.5 seconds after the press, the title has loaded.
        Press(KeyCode.Space);
        Wait(2f);
        Assert.Equal("3.Gallery", Current);
        Wait(1.5f);
        Assert.Equal("2.Title", Current);
    }

    [Fact]
    public void A10_TitleShowsTheBuildVersion()
    {
        TestGame.Boot();
        var text = Inactive("Version").AddComponent<TextMeshProUGUI>();
        text.gameObject.AddComponent<TitleVersionDisplay>();
        text.gameObject.SetActive(true);
        Engine.Step();
        // The displayed version must start with "v".
        Assert.StartsWith("v", text.text);
    }

    [Fact]
    public void A8_PauseTheRunAndLeaveIt()
    {
        TestGame.Boot();
        Core.Get<ISceneService>().GoToGamePlay();
        NewEventSystem();
        var hero = Inactive("Hero");
        hero.AddComponent<PlatformerPro.Character>();
        Child<PlatformerPro.GroundMovement_Digital>(hero.transform, "Movement").gameObject.AddComponent<PlatformerPro.AirMovement_Variable>();
        Child<SpriteRenderer>(hero.transform, "Sprite");
        hero.AddComponent<Hero>();
        hero.SetActive(true);
        // The pause menu's minimap needs a texture, here 64 by 64.
        new GameObject("Minimap").AddComponent<MinimapManager>().minimapTexture = new Texture2D(64, 64);

        var root = Inactive("Gameplay");
        EndCameraTransitions(root);
        var pause = Node(root.transform, "PauseMenu").gameObject.AddComponent<PauseMenuController>();
        var menu = Child<Button>(pause.transform, "Menu").gameObject;
        var buttons = Node(menu.transform, "Popup");
        var hints = Inactive("Hints", pause.transform).AddComponent<HintList>();
        Set(hints, "hintsParent", Child<Image>(hints.transform, "List").transform, "backButton", Child<Button>(hints.transform, "Back"),
            "controller", pause, "grid", Child<Image>(hints.transform, "Grid").gameObject.AddComponent<GridLayoutGroup>());
        var info = Child<PauseProgressionInfoController>(buttons, "Progression");
        Set(info, "endingsUnlocked", Text(info.transform, "Endings"), "timePlaying", Text(info.transform, "Time"));
        var exit = Child<Button>(buttons, "Exit");
        Set(pause, "progressionController", info, "minimap", Inactive("Minimap", buttons).AddComponent<MinimapController>(),
            "background", Child<Image>(pause.transform, "Background"), "popup", buttons, "pauseMenu", menu, "hintList", hints,
            "canvasGroup", pause.gameObject.AddComponent<CanvasGroup>(), "mapSection", Node(buttons, "Map").gameObject,
            "rawMapImage", Child<RawImage>(buttons, "MapImage"), "continuePlayingButton", Child<Button>(buttons, "Continue"),
            "exitButton", exit, "hintsButton", Child<Button>(buttons, "HintsButton"), "optionsButton", Child<Button>(buttons, "OptionsButton"));
        root.AddComponent<FTUXComponent>();
        Set(root.AddComponent<GameplayDirector>(), "pauseMenu", pause);
        var paused = 0;
        Events.Suscribe<E_OnGamePaused>(root, e => paused++);
        root.SetActive(true);
        Engine.Step();
        Assert.False(menu.activeSelf);

        // Two seconds of play pass before pausing, so the saved playing time is at least 2.
        Wait(2f);
        // The pause axis is held for one step and released on the next. The menu must open once,
        // raise one E_OnGamePaused and disable hero input.
        Input.SetAxis("Pause", 1);
        Engine.Step();
        Input.SetAxis("Pause", 0);
        Engine.Step();
        Assert.True(menu.activeSelf);
        Assert.True(pause.Paused);
        Assert.Equal(1, paused);
        Assert.Equal(HeroInputState.Disabled, Hero.instance.InputState);
        Assert.Equal("0/17", ((TextMeshProUGUI)Get(info, "endingsUnlocked")).text);

        // Exiting from pause returns to the title and saves the playing time in slot 0.
        Click(exit);
        Assert.Equal("2.Title", Current);
        Assert.True(Saved(0, "TimePlaying", 0f) >= 2f);
    }
}
