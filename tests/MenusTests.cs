using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Atto;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Boot flow and menus: first-launch panels, title, save slots, loading screen, arcade mode.</summary>
public class MenusTests
{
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
        var root = MenuScene.Inactive("InitialScreen");
        var transition = root.AddComponent<ProCamera2DTransitionsFX>();
        var templates = MenuScene.Inactive("Templates", root.transform);
        var flag = MenuScene.Child<FlagCellController>(templates.transform, "Flag");
        MenuScene.Set(flag, "flag", MenuScene.Child<Image>(flag.transform, "Picture"));

        var languages = new GameObject("LanguageSelection");
        languages.transform.SetParent(root.transform, false);
        s.ok = MenuScene.Child<Button>(languages.transform, "OK");
        s.languages = MenuScene.Set(languages.AddComponent<LanguageSelectionController>(), "canvasGroup", languages.AddComponent<CanvasGroup>(),
            "languagesParent", MenuScene.Node(languages.transform, "Flags"), "flagCell", flag, "okButton", s.ok);

        var warning = new GameObject("ScreamerWarning");
        warning.transform.SetParent(root.transform, false);
        s.screamers = warning.AddComponent<ScreamerWarningTextController>();
        MenuScene.Set(warning.GetComponent<NarrationOptionLauncher>(), "narrationText", MenuScene.Term("ui/screamers/warning"), "options", new[]
        {
            new NarrationInteractionData { textKey = MenuScene.Term("ui/screamers/allow") },
            new NarrationInteractionData { textKey = MenuScene.Term("ui/screamers/deny") },
        });

        s.director = MenuScene.Set(root.AddComponent<InitialScreenDirector>(), "transition", transition);
        var panels = (IDictionary)MenuScene.Get(s.director, "panels");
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
        Assert.Equal(new[] { "en", "es" }, flags.Select(f => ((Image)MenuScene.Get(f, "flag")).sprite.name));

        MenuScene.Click(flags[1].GetComponent<ButtonContentPusher>());
        MenuScene.Click(s.ok);
        MenuScene.Wait(1f);
        Assert.Equal("es", Core.Get<ILocalizationService>().CurrentLanguage);
        Assert.False(s.languages.gameObject.activeSelf);
        Assert.True(s.screamers.gameObject.activeSelf);

        MenuScene.Relaunch();
        Assert.Equal("es", Core.Get<ILocalizationService>().CurrentLanguage);
        var next = BuildInitialScreen();
        Engine.Step();
        Assert.False(next.languages.gameObject.activeSelf);
        Assert.True(next.screamers.gameObject.activeSelf);
    }

    [Fact]
    public void A2_ScreamerChoiceIsSavedAndTheFirstLaunchEndsOnTitle()
    {
        TestGame.Boot();
        var s = BuildInitialScreen();
        E_Narrate narration = null;
        Core.Get<IEventService>().Suscribe<E_Narrate>(s.director.gameObject, e => narration = e);
        Engine.Step();
        MenuScene.Click(s.ok);
        MenuScene.Wait(1f);
        Assert.True(s.screamers.gameObject.activeSelf);
        Assert.Equal("This game has screamers. Do you allow them?", narration.text);
        Assert.True(narration.forceOptions);
        Assert.Equal(2, narration.narrationInteraction.GetInteractions().Length);

        s.screamers.DeactivateScreamers();
        MenuScene.Wait(1f);
        Assert.Equal("2.Title", MenuScene.Scene);

        MenuScene.Relaunch();
        Assert.False(Core.Get<IMainDatabaseOptionsService>().ScreamersAllowed);
        BuildInitialScreen();
        Engine.Step();
        Assert.Equal("2.Title", MenuScene.Scene);
    }
}
