/*
 * Builds the gallery scene from code and tests hub navigation, the endings grid, the progress
 * percentage and the choice of hero skin. Each test boots, unlocks endings through Unlock, moves
 * the scene service to the gallery, builds the scene with BuildGallery and steps once so its
 * components start. Gallery only bundles the references the assertions need. Unlock selects save
 * slot 0 and reloads progression before unlocking, so the unlocks land in a freshly loaded slot.
 */
using System.Collections.Generic;
using System.Linq;
using Atto;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Scene;

/// <summary>The gallery hub: endings grid, replay, progress text, hero skins.</summary>
public class GalleryTests
{
    /// <summary>
    /// Holds the built scene's components so the tests can click, read text and check visibility.
    /// </summary>
    class Gallery
    {
        public MainMenuDirector menu;
        public GalleryController gallery;
        public EndingsGridController grid;
        public CharactersPanelController characters;
        public OptionsController options;
        public TextMeshProUGUI count, title, hint, heroTitle;
        public Button optionsButton, charactersButton;
        public GameObject rightPanel;
    }

    /// <summary>The 3.Gallery scene: hub director, endings grid with its cell prefab, characters panel and options.</summary>
    static Gallery BuildGallery()
    {
        var g = new Gallery();
        NewEventSystem();
        var root = Inactive("Gallery");
        root.AddComponent<CanvasGroup>();
        root.AddComponent<AudioSource>();
        root.AddComponent<PitchTester>();

        var scroll = Child<Image>(root.transform, "Scroll").gameObject;
        g.grid = scroll.AddComponent<EndingsGridController>();
        var layout = Child<Image>(scroll.transform, "Grid").gameObject.AddComponent<GridLayoutGroup>();
        Set(g.grid, "gridLayout", layout);
        // The cell under the grid layout gets eight named image children, one for each image field
        // the cell controller uses.
        var cell = Node(layout.transform, "Cell").gameObject.AddComponent<EndingCellController>();
        foreach (var image in new[] { "highlighter", "preview", "background", "hintIcon", "hintIconAnimated", "frame", "nail", "shadow" })
            Set(cell, image, Child<Image>(cell.transform, image));

        g.characters = BuildCharactersPanel(root.transform, out g.heroTitle);
        g.options = Options(root.transform);
        g.optionsButton = Child<Button>(root.transform, "OptionsButton");
        g.charactersButton = Child<Button>(root.transform, "CharactersButton");
        g.gallery = Set(root.AddComponent<GalleryController>(), "endingsUnlockedText", g.count = Text(root.transform, "Count"),
            "optionsButton", g.optionsButton, "charactersButton", g.charactersButton, "characterPanel", g.characters, "charactersPanel", g.characters,
            "endingTitle", g.title = Text(root.transform, "Title"), "endingHint", g.hint = Text(root.transform, "Hint"),
            "scrollController", g.grid, "endingTitleBase", Term("ui/gallery/endingtitle"),
            "endingHintBase", Term("ui/gallery/endinghint"), "comingSoonMessage", Term("ui/gallery/comingsoon"));

        var menu = Node(root.transform, "Menu").gameObject;
        g.rightPanel = Node(root.transform, "RightPanel").gameObject;
        g.menu = Set(menu.AddComponent<MainMenuDirector>(), "FTUXGalleryLoaded", menu.AddComponent<FTUXComponent>(),
            "FTUXPressPlayInGallery", menu.AddComponent<FTUXComponent>(), "rightPanel", g.rightPanel, "charactersPanel", g.characters);
        g.menu.playButton = Child<Button>(root.transform, "Play");
        // Camera transitions are ended before the root is activated.
        EndCameraTransitions(root);
        root.SetActive(true);
        return g;
    }

    /// <summary>The characters panel starts hidden; its list shows one slot per available skin.</summary>
    static CharactersPanelController BuildCharactersPanel(Transform parent, out TextMeshProUGUI heroTitle)
    {
        // The panel is created inactive, so the characters panel starts hidden until its button is
        // clicked.
        var go = Inactive("CharactersPanel", parent);
        go.AddComponent<AppLauncher>();
        var list = Child<CharacterListUIController>(go.transform, "List");
        var prefabs = Inactive("Prefabs", go.transform);
        var slot = Child<HeroSlot>(prefabs.transform, "HeroSlot");
        slot.characterPreviewImage = Child<Image>(slot.transform, "Preview");
        return Set(go.AddComponent<CharactersPanelController>(), "heroTitle", heroTitle = Text(go.transform, "HeroTitle"),
            "characterListUI", list, "heroCreatorButton", Child<Button>(go.transform, "HeroCreator"), "panelTransform", Node(go.transform, "Panel"),
            "heroListTransform", Node(list.transform, "Slots"), "heroSlotPrefab", slot, "backgroundGroup", go.AddComponent<CanvasGroup>());
    }

    static void Unlock(params EndingTypes[] endings)
    {
        Core.Get<ISaveSlotService>().CurrentSlot = 0;
        Progression.Reload();
        foreach (var ending in endings)
            Progression.UnlockEnding(ending);
    }

    [Fact]
    public void A7_GalleryHubPlaysGoesBackClosesOptionsAndQuits()
    {
        TestGame.Boot();
        Unlock(EndingTypes.StayAfk);
        var scenes = Core.Get<ISceneService>();
        // With one ending unlocked, StartGame lands in the gallery.
        scenes.StartGame();
        Assert.Equal("3.Gallery", Current);
        var g = BuildGallery();
        Engine.Step();
        Assert.True(g.rightPanel.activeSelf);
        Click(g.optionsButton);
        Assert.True(g.options.Visible);
        // The first Cancel closes the options and stays in the gallery; the second leaves for the
        // title.
        Press("Cancel");
        Assert.False(g.options.Visible);
        Assert.Equal("3.Gallery", Current);
        Press("Cancel");
        Assert.Equal("2.Title", Current);

        scenes.StartGame();
        g = BuildGallery();
        Engine.Step();
        Click(g.menu.playButton);
        Assert.Equal("4.Loading", Current);

        // Passing true hides the right panel, and after 2 s the gallery moves on to loading by
        // itself.
        scenes.GoToGallery(true);
        g = BuildGallery();
        Engine.Step();
        Assert.False(g.rightPanel.activeSelf);
        Wait(2f);
        Assert.Equal("4.Loading", Current);

        scenes.GoToGallery(false);
        BuildGallery().menu.Exit();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void C3_GalleryRevealsNewEndingsShowsTitleAndHintAndReplays()
    {
        TestGame.Boot();
        Unlock(EndingTypes.StayAfk, EndingTypes.FallIntoLava);
        var progression = Progression;
        var session = Session;
        Core.Get<ISceneService>().StartGame();
        var g = BuildGallery();
        Engine.Step();
        // Two of the 17 cells are unlocked; StayAfk counts as discovered, Recursion does not.
        Assert.Equal("2/17", g.count.text);
        var cells = g.grid.GetComponentsInChildren<EndingCellController>();
        Assert.Equal(17, cells.Length);
        Assert.True(session.IsDiscovered(EndingTypes.StayAfk));
        Assert.False(session.IsDiscovered(EndingTypes.Recursion));
        Wait(3f);

        // Selecting a locked cell shows its number with "???" for both title and hint; an unlocked
        // cell shows its real title and hint.
        EventSystem.current.SetSelectedGameObject(cells.First(c => c.Ending == EndingTypes.Recursion).gameObject);
        Assert.Equal($"#{progression.GetEndingNumber(EndingTypes.Recursion)} ???", g.title.text);
        Assert.Equal("Hint: ???", g.hint.text);
        EventSystem.current.SetSelectedGameObject(cells.First(c => c.Ending == EndingTypes.StayAfk).gameObject);
        Assert.Equal($"#{progression.GetEndingNumber(EndingTypes.StayAfk)} Taking a Break", g.title.text);
        Assert.Equal("Hint: Sometimes the best move is no move at all.", g.hint.text);

        // Submit replays the selected ending through the ending service.
        Press("Submit");
        Assert.Equal("6.Ending", Current);
        Assert.Equal(EndingTypes.StayAfk, Core.Get<IEndingService>().CinematicConfiguration.ending);
    }

    [Fact]
    public void B3_ProgressTextShowsTheGamePercentage()
    {
        TestGame.Boot();
        // Every ending plus two milestones gives more than 100%, so milestones count on top of the
        // endings.
        Unlock(Progression.GetAllEndings().Select(e => e.endingType).ToArray());
        Progression.UnlockMilestone(MilestoneTypes.GotPrototype);
        Progression.UnlockMilestone(MilestoneTypes.KillAllCats);
        var go = Inactive("Progress");
        var text = Set(go.AddComponent<ProgressText>(), "endingsUnlocked", Text(go.transform));
        go.SetActive(true);
        Assert.Equal("110%", ((TextMeshProUGUI)Get(text, "endingsUnlocked")).text);
    }

    [Fact]
    public void K1_ChooseAHeroSkinInTheGallery()
    {
        TestGame.Boot();
        Unlock(EndingTypes.StayAfk);
        Core.Get<ISceneService>().StartGame();
        var g = BuildGallery();
        Engine.Step();
        var skins = Core.Get<IHeroSkinsService>();
        var knight = SkinsTests.Published("Knight", Color.red);
        skins.Subscribe(knight);
        // The skins' sprite sheets are the skin system's data (issue 8); one blank "Lonk_Stand" stands for each here.
        skins.AllAvailable.Done(all =>
        {
            foreach (var skin in all)
                skin.ObservableSprites.Value = new Dictionary<string, Sprite> { ["Lonk_Stand"] = Sprite.Create(new Texture2D(12, 12), new Rect(0, 0, 12, 12), Vector2.zero) };
        });

        Click(g.charactersButton);
        Engine.Step();
        Assert.True(g.characters.Visible);
        var slots = g.characters.GetComponentsInChildren<HeroSlot>();
        // The list shows the two built-in skins first and the subscribed Knight third, so slots[2]
        // is the Knight.
        Assert.Equal(new[] { "Normal", "Old", "Knight" }, slots.Select(s => s.name));
        slots[2].OnPointerDown(new PointerEventData(EventSystem.current));
        Assert.Equal(knight, skins.Current.ID);
        Assert.Equal("Knight", g.heroTitle.text);

        Press("Cancel");
        Wait(0.5f);
        Assert.False(g.characters.Visible);
        Assert.Equal("3.Gallery", Current);
        // Booting again on the same data shows that the choice was saved as the subscribed Knight.
        TestGame.Boot(sameData: true);
        var worn = Core.Get<IHeroSkinsService>().Current;
        Assert.Equal((SkinSourceType.Subscribed, knight), (worn.source, worn.ID));
    }
}
