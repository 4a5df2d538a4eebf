// Test helper: the gameplay scene's standing objects (camera, tilemap, item text, director with its
// pause menu, the hero), built as the scene holds them, and the hero's controls.
using Com.LuisPedroFonseca.ProCamera2D;
using PlatformerPro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using static MenuScene;

public static class WorldScene
{
    static Transform prefabs;

    /// <summary>Boots the game, opens the gameplay scene and builds its standing objects around the hero.</summary>
    public static Hero Build()
    {
        TestGame.Boot();
        prefabs = null;
        SceneManager.LoadScene("5.Gameplay");
        Engine.Step();

        var cam = Inactive("Main Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<ProCamera2D>();
        cam.AddComponent<ProCamera2DShake>();
        cam.AddComponent<ProCamera2DRooms>();
        cam.AddComponent<ProCamera2DTransitionsFX>();
        cam.AddComponent<ProCamera2DNumericBoundaries>();
        cam.AddComponent<LetterboxController>().letterboxCanvasPanel = Child<RectTransform>(cam.transform, "LetterboxPanel");
        cam.AddComponent<CameraController>();
        cam.SetActive(true);

        var tiles = Inactive("Tilemaps");
        var covers = Child<TilemapCoversManager>(tiles.transform, "Covers");
        covers.gameObject.AddComponent<Renderer>();
        Set(tiles.AddComponent<TilemapManager>(), "solidGroundTilemap", Child<Tilemap>(tiles.transform, "Ground"), "transparentCoversTilemap", covers);
        tiles.SetActive(true);

        var canvas = Inactive("Canvas");
        var itemText = Child<TreasureTextManager>(canvas.transform, "ItemText");
        itemText.text = Text(itemText.transform);
        Child<EventDirectedChildManager>(canvas.transform, "UICanvas").id = ChildManagerIDs.UICanvas;

        var pause = Inactive("PauseMenu", canvas.transform);
        var menu = Child<Button>(pause.transform, "Menu").gameObject;
        menu.SetActive(false);
        var hints = Inactive("Hints", pause.transform);
        var list = hints.AddComponent<HintList>();
        var element = Inactive("HintElement", hints.transform).AddComponent<HintElement>();
        Set(element, "mark", Child<Image>(element.transform, "Mark"), "number", Text(element.transform, "Number"), "description", Text(element.transform));
        var pauseMenu = pause.AddComponent<PauseMenuController>();
        Set(list, "hintElementBase", element, "hintsParent", Child<RectTransform>(hints.transform, "Parent"), "backButton", Child<Button>(hints.transform, "Back"),
            "controller", pauseMenu, "scrollTransform", Child<RectTransform>(hints.transform, "Scroll"), "scrollTweener", new VerticalScrollTweener(),
            "grid", Child<RectTransform>(hints.transform, "Grid").gameObject.AddComponent<GridLayoutGroup>());
        Set(pauseMenu, "background", Child<Image>(pause.transform, "Background"), "pauseMenu", menu, "hintList", list, "canvasGroup", pause.AddComponent<CanvasGroup>(),
            "continuePlayingButton", Child<Button>(pause.transform, "Continue"), "exitButton", Child<Button>(pause.transform, "Exit"),
            "hintsButton", Child<Button>(pause.transform, "HintsButton"), "optionsButton", Child<Button>(pause.transform, "Options"));
        pause.SetActive(true);
        canvas.SetActive(true);

        var director = Inactive("GameplayDirector");
        director.AddComponent<FTUXComponent>();
        Set(director.AddComponent<GameplayDirector>(), "pauseMenu", pauseMenu);
        director.SetActive(true);

        var hero = Hero(Vector3.zero);
        Engine.Step();
        return hero;
    }

    /// <summary>The hero as its prefab holds it: body, movements, inputs, feedback objects.</summary>
    public static Hero Hero(Vector3 position)
    {
        var go = Inactive("Hero");
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Character>();
        go.AddComponent<CharacterHealth>();
        var body = Child<SpriteRenderer>(go.transform, "Body");
        body.gameObject.AddComponent<Animator>();
        Child<GroundMovement_Digital>(go.transform, "Ground");
        Child<AirMovement_Variable>(go.transform, "Air");
        Set(go.AddComponent<HeroLaunchable>(), "dummy", new GameObject("HeroDummy").AddComponent<SpriteRenderer>().gameObject);
        var hero = go.AddComponent<Hero>();
        hero.manualInput = go.AddComponent<StandardInput>();
        hero.automaticInput = go.AddComponent<AutomaticInput>();
        hero.exclamationMark = Child<Transform>(go.transform, "Exclamation").gameObject;
        hero.itemCollectedParticles = Child<ParticleSystem>(go.transform, "ItemParticles");
        hero.jumpAudioSource = go.AddComponent<AudioSource>();
        hero.healSound = hero.jumpAudioSource;
        hero.heavyLandingSound = hero.jumpAudioSource;
        var headbutt = Child<BoxCollider2D>(go.transform, "Headbutt");
        headbutt.gameObject.AddComponent<SuperLonkHeadbutts>();
        hero.headbuttCollider = headbutt.gameObject;
        hero.superLonkPortrait = Child<Transform>(go.transform, "SuperPortrait").gameObject;
        hero.darkLordPortrait = Child<Transform>(go.transform, "DarkPortrait").gameObject;
        hero.humanSuperGoreParticles = hero.minionSuperGoreParticles = Child<Transform>(go.transform, "Gore").gameObject;
        Set(hero, "FTUXPickupItem", go.AddComponent<FTUXComponent>(), "FTUXUseItem", go.AddComponent<FTUXComponent>());
        go.SetActive(true);
        return hero;
    }

    /// <summary>An item prefab as the project holds it: under an inactive holder, so only its clones live.</summary>
    public static T Prefab<T>(ItemTypes type, params object[] namesAndValues) where T : CharacterItem
    {
        var item = Prefab(type.ToString()).AddComponent<T>();
        Set(item, "itemType", type);
        return namesAndValues.Length > 0 ? Set(item, namesAndValues) : item;
    }

    public static GameObject Prefab(string name)
    {
        if (prefabs == null)
            prefabs = Inactive("Prefabs").transform;
        return Child<Transform>(prefabs, name).gameObject;
    }

    /// <summary>Presses the main action button for one frame, then releases it.</summary>
    public static void Action() => Press(KeyCode.Z);

    /// <summary>The trigger message a 2D physics contact would send to each of the object's scripts.</summary>
    public static void Enter(Component area, Component other) => area.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);

    public static void Exit(Component area, Component other) => area.SendMessage("OnTriggerExit2D", other.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);

    /// <summary>The slot's unlocked endings, as saved.</summary>
    public static bool Unlocked(EndingTypes ending) => Atto.Core.Get<IProgressionService>().IsEndingUnlocked(ending);
}
