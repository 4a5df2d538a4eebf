/*
 * Tests the options menu by building an OptionsController with its widgets under a Content node,
 * opening it through IOptionsService, changing values with the same move events a keyboard or
 * gamepad sends, and then reading the live settings, the service and the saved options file.
 * BuildOptions returns the menu inactive so each test can attach just the widgets it needs and
 * assign them with Set; Open must come after that, since it activates the menu. Saved values are
 * read straight from options.sav, and reboots with sameData show what loads back. The cases cover
 * applied and saved settings, language, unlockable palettes and skins, and streamer settings.
 */
using System.Collections.Generic;
using Atto;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using Xunit;
using static Scene;

/// <summary>The options menu: settings applied and saved, language, unlockable options, streamer settings.</summary>
public class OptionsTests
{
    /// <summary>The options menu, not yet active, so a test can add the widgets its scene holds.</summary>
    static OptionsController BuildOptions(out Transform content)
    {
        // An event system is needed because Move selects widgets through EventSystem.current.
        NewEventSystem();
        var go = Inactive("Options");
        content = Node(go.transform, "Content");
        var options = Set(go.AddComponent<OptionsController>(), "content", content.gameObject);
        options.AudioMixer = new AudioMixer();
        return options;
    }

    static void Open(OptionsController menu)
    {
        // Activation and DisplayOptions each get a step, so the menu's start-up and the display
        // both settle before any widget is read.
        menu.gameObject.SetActive(true);
        Engine.Step();
        Core.Get<IOptionsService>().DisplayOptions();
        Engine.Step();
    }

    /// <summary>Selects the widget and moves right or left, as the keyboard or gamepad does.</summary>
    static void Move(OptionSelectable option, bool right = true)
    {
        EventSystem.current.SetSelectedGameObject(option.gameObject);
        // Only the direction is set: Right moves to the next value, Left to the previous one.
        option.OnMove(new AxisEventData(EventSystem.current) { moveDir = right ? MoveDirection.Right : MoveDirection.Left });
    }

    static OptionData SavedOptions()
    {
        var data = new OptionData();
        // Reads options.sav with a fresh database rather than through the service; the loaded data
        // is returned only if Load resolves during this call, otherwise the blank OptionData comes
        // back.
        new BinaryFileDatabase(Bootstrap.GenerateSavePath("options.sav")).Load("options", data).Done(d => data = d);
        return data;
    }

    [Fact]
    public void G1_OptionsAreAppliedAtOnceAndSavedOnClose()
    {
        TestGame.Boot();
        var menu = BuildOptions(out var content);
        var resolution = Option<ResolutionOptionSelectable>(content, "Resolution");
        var fullscreen = Option<OptionSelectable>(content, "Fullscreen", Values(false, true));
        var vSync = Option<OptionSelectable>(content, "VSync", Values(false, true));
        // Each widget gets its own value list: volume runs 0 to 10, text speed 0.5, 1 and 2.
        var master = Option<OptionSelectable>(content, "Master", Values(0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10));
        var control = Option<OptionSelectable>(content, "Control", Values(0, 1));
        var textSpeed = Option<OptionSelectable>(content, "TextSpeed", Values(0.5f, 1f, 2f));
        Set(menu, "resolution", resolution, "fullscreen", fullscreen, "vSync", vSync, "masterVolume", master,
            "controlType", control, "textSpeed", textSpeed);
        var closed = 0;
        Events.Suscribe<E_OnOptionsClosed>(menu.gameObject, e => closed++);
        Open(menu);
        var options = Core.Get<IOptionsService>();
        Assert.True(menu.Visible);
        // On open, each widget must show the current setting: the service's resolution index,
        // fullscreen on, volume 10, speed 1.
        Assert.Equal(options.ResolutionIndex, resolution.CurrentElement.intValue);
        Assert.True(fullscreen.CurrentElement.boolValue);
        Assert.Equal(10, master.CurrentElement.intValue);
        Assert.Equal(1f, textSpeed.CurrentElement.floatValue);

        var index = options.ResolutionIndex;
        // Each move is one step: resolution back one index, fullscreen from true round to false,
        // volume 10 to 9, control 0 to 1 and text speed 1 to 2.
        Move(resolution, false);
        Move(fullscreen);
        Move(vSync);
        Move(master, false);
        Move(control);
        Move(textSpeed);
        // Changes apply at once, before the menu closes: the screen width follows the new
        // resolution, volume 9 gives a mixer level below 0 dB, and control becomes Gamepad.
        Assert.Equal(index - 1, options.ResolutionIndex);
        Assert.Equal(options.CurrentResolution.width, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.True(menu.AudioMixer.GetFloat("Master", out var decibels) && decibels < 0);
        Assert.Equal(ControlTypes.Gamepad, options.ControlType);

        // Closing fires E_OnOptionsClosed once and writes options.sav; text speed is not in that
        // file but in save slot 0 under textSpeedScale.
        options.HideOptions();
        Assert.Equal(1, closed);
        var saved = SavedOptions();
        Assert.Equal(index - 1, saved.resolutionIndex);
        Assert.False(saved.fullscreen);
        Assert.False(saved.vSync);
        Assert.Equal(9, saved.generalVolumeLevel);
        Assert.Equal(ControlTypes.Gamepad, saved.controlType);
        var speed = 0f;
        Core.Get<ISaveSlotService>().Load(0, "textSpeedScale", 0f).Done(s => speed = s);
        Assert.Equal(2f, speed);

        // Rebooting on the same data shows the new resolution and fullscreen loading back from
        // disk.
        TestGame.Boot(sameData: true);
        Assert.Equal(index - 1, Core.Get<IOptionsService>().ResolutionIndex);
        Assert.False(Core.Get<IOptionsService>().Fullscreen);

        // Saved on a larger display, whose list of resolutions is longer: this display's default is
        // taken and the other options still load.
        saved.resolutionIndex = 45;
        new BinaryFileDatabase(Bootstrap.GenerateSavePath("options.sav")).Save("options", saved);
        TestGame.Boot(sameData: true);
        // Index 45 is past this display's list, so the boot falls back to index, this display's
        // default, while control type still loads as Gamepad.
        Assert.Equal(index, Core.Get<IOptionsService>().ResolutionIndex);
        Assert.Equal(ControlTypes.Gamepad, Core.Get<IOptionsService>().ControlType);
    }

    [Fact]
    public void G2_LanguageChangedInOptionsIsApplied()
    {
        TestGame.Boot();
        var menu = BuildOptions(out var content);
        var language = Option<LanguageSelectable>(content, "Language");
        Set(language, "languageKey", Term("ui/options/language"));
        Set(menu, "language", language);
        Open(menu);
        Assert.Equal("English", ((TMPro.TextMeshProUGUI)Get(language, "optionSelectedText")).text);

        // A right move from English selects es, and the widget's label follows after one step.
        Move(language);
        Engine.Step();
        Assert.Equal("es", Core.Get<ILocalizationService>().CurrentLanguage);
        Assert.Equal("Español", ((TMPro.TextMeshProUGUI)Get(language, "optionSelectedText")).text);
    }

    /// <summary>
    /// A palette entry tied to a milestone with its description term; the one tied to
    /// MilestoneTypes.None is the Default offered from the start.
    /// </summary>
    static PaletteUnlockable Palette(MilestoneTypes milestone, string term) =>
        Set(new PaletteUnlockable(), "value", milestone, "descriptionKey", Term(term));

    static HeroSkinUnlockable Skin(EndingTypes ending, HeroSkinTypes skin) => new HeroSkinUnlockable { endingToUnlock = ending, skin = skin };

    /// <summary>
    /// Reads the widget's private elements list to see which entries it currently offers.
    /// </summary>
    static List<OptionElement> Elements(OptionSelectable option) => (List<OptionElement>)Get(option, "elements");

    [Fact]
    public void G4_UnlockedPalettesSkinsAndNameCustomisationJoinTheOptions()
    {
        var hero = World();
        new GameObject("Music").AddComponent<AmbientManager>();
        var forest = Area<AmbientArea>("Forest");
        forest.lutInfo = new LutInfo { LutTexture = new Texture2D(256, 16) };
        // The hero enters the forest first, so the forest's LUT is on the camera before any
        // palette is chosen.
        Touch(forest, hero);
        var menu = BuildOptions(out var content);
        var palette = Option<OptionUnlockable>(content, "Palette");
        Set(palette.GetComponent<OptionUnlockableData>(), "data", new List<IUnlockable>
        {
            Palette(MilestoneTypes.None, "ui/options/palettes/default"), Palette(MilestoneTypes.KillAllCats, "ui/options/palettes/greenboy"),
        });
        var skin = Option<OptionUnlockable>(content, "HeroSkin");
        Set(skin.GetComponent<OptionUnlockableData>(), "data", new List<IUnlockable>
        {
            Skin(EndingTypes.None, HeroSkinTypes.Normal), Skin(EndingTypes.StayAfk, HeroSkinTypes.Old),
        });
        var greenBoy = ScriptableObject.CreateInstance<PaletteObject>();
        greenBoy.paletteType = PaletteTypes.GreenBoy;
        // Green boy is linked to KillAllCats, so it can only join the palette list once that
        // milestone is unlocked.
        greenBoy.milestoneAssociated = MilestoneTypes.KillAllCats;
        greenBoy.lutInfo = new LutInfo { LutTexture = new Texture2D(256, 16) };

        var tabs = Node(content, "Tabs").gameObject.AddComponent<OptionTabs>();
        var tab = Child<UnityEngine.UI.Image>(tabs.transform, "NameTab").gameObject.AddComponent<UnlockableOptionTabElement>();
        var tabContent = Node(content, "NamePanel").gameObject;
        // The name tab has its own content panel, which must stay closed until character
        // customisation is unlocked.
        Set(tab.GetComponent<OptionTabContent>(), "tabContent", tabContent);
        Set(tab, "text", Text(tab.transform));
        Set(menu, "palette", palette, "heroSkin", skin, "palettes", new[] { greenBoy }, "characterCustomizationTab", tab);
        Open(menu);
        // Before any unlock only the default palette and the normal skin are offered.
        Assert.Equal(new[] { "Default" }, Elements(palette).ConvertAll(e => e.Text));
        Assert.Single(Elements(skin));

        var progression = Progression;
        progression.UnlockMilestone(MilestoneTypes.KillAllCats);
        progression.UnlockEnding(EndingTypes.StayAfk);
        var options = Core.Get<IOptionsService>();
        // RefreshUnlockables is called after the unlocks so the widgets pick them up: Green boy
        // joins the palettes and Old the skins.
        options.RefreshUnlockables();
        Assert.Equal(new[] { "Default", "Green boy" }, Elements(palette).ConvertAll(e => e.Text));
        Move(palette);
        Assert.Equal(PaletteTypes.GreenBoy, options.Palette);
        var colour = Camera.main.GetComponent<AmplifyColorEffect>();
        // A chosen palette's LUT wins over the area's: touching the forest again keeps Green boy's
        // texture, and moving back to Default gives the forest's texture back.
        Assert.Same(greenBoy.lutInfo.LutTexture, colour.LutTexture);
        Touch(forest, hero);
        Assert.Same(greenBoy.lutInfo.LutTexture, colour.LutTexture);
        Move(palette, false);
        Assert.Same(forest.lutInfo.LutTexture, colour.LutTexture);
        Move(skin);
        Assert.Equal(HeroSkinTypes.Old, Core.Get<IHeroSkinsService>().Current.HeroSkinTypesID);

        // DisplayTab doesn't open the panel while customisation is locked; after
        // UnlockAllCharacterCustomization the same call shows it.
        tab.DisplayTab();
        Assert.False(tabContent.activeSelf);
        options.UnlockAllCharacterCustomization();
        tab.DisplayTab();
        Assert.True(tabContent.activeSelf);
    }

    [Fact]
    public void G5_StreamerSettingsAreSaved()
    {
        TestGame.Boot();
        var menu = BuildOptions(out var content);
        var enabled = Option<OptionSelectable>(content, "TwitchEnabled", Values(false, true));
        var subscribers = Option<OptionSelectable>(content, "OnlySubscribers", Values(false, true));
        var join = Option<OptionSelectable>(content, "PersistentJoin", Values(false, true));
        Set(menu, "twitchEnabled", enabled, "twitchOnlySuscribers", subscribers, "twitchPersistentJoin", join);
        Open(menu);
        // Enabled and subscribers-only are moved from false to true, persistent join is left
        // false, and the channel is set in code; closing writes all four to options.sav.
        Move(enabled);
        Move(subscribers);
        menu.SetTwitchChannel("somechannel");
        Core.Get<IOptionsService>().HideOptions();

        var saved = SavedOptions();
        Assert.True(saved.twitchEnabled);
        Assert.True(saved.twitchSuscribersOnly);
        Assert.False(saved.twitchPersistentJoin);
        Assert.Equal("somechannel", saved.twitchChannel);
    }
}
