// Test helper: the gameplay and ending scenes' objects (camera, tilemaps, hero, director, UI canvas,
// speech bubble, narration box, ending collection), built as the scenes and prefabs hold them.
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using I2.Loc;
using PlatformerPro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static partial class Scene
{
    static Transform prefabs;

    /// <summary>Boots the game and opens the gameplay scene, as the loading screen does.</summary>
    public static void Boot()
    {
        TestGame.Boot();
        // The cannons cache the progression service in a static field, which a new process starts without.
        typeof(Cannon).GetField("progression", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        prefabs = null;
        SceneManager.LoadScene("5.Gameplay");
        Engine.Step();
    }

    /// <summary>Boots into the gameplay scene and builds its standing objects, with the UI canvas and full pause menu.</summary>
    public static Hero World()
    {
        Boot();
        return Level(new ItemTypes[0], new GameObject[0], Canvas(), true);
    }

    /// <summary>The gameplay scene's frame around the hero, started after the given scene objects; camera transitions end at once.</summary>
    public static Hero Gameplay(params GameObject[] sceneObjects) => Level(new ItemTypes[0], sceneObjects, null, false);

    /// <summary>Goes to the gameplay scene through the scene service, as the loading screen leaves it, the hero holding the items.</summary>
    public static Hero Play(params ItemTypes[] items)
    {
        Atto.Core.Get<ISceneService>().GoToGamePlay();
        SceneManager.LoadScene("5.Gameplay");
        return Level(items);
    }

    /// <summary>The gameplay scene's frame in the scene already loaded, the hero holding the items.</summary>
    public static Hero Level(params ItemTypes[] items) => Level(items, new GameObject[0], null, true);

    /// <summary>The camera, tilemaps, hero (with the items), the scene objects, then the director; started.</summary>
    static Hero Level(ItemTypes[] items, GameObject[] sceneObjects, PauseMenuController pauseMenu, bool cameraController)
    {
        MainCamera(cameraController);
        var tiles = Inactive("Tilemaps");
        var covers = Child<TilemapCoversManager>(tiles.transform, "Covers");
        covers.gameObject.AddComponent<Renderer>();
        Set(tiles.AddComponent<TilemapManager>(), "solidGroundTilemap", Child<Tilemap>(tiles.transform, "Ground"), "transparentCoversTilemap", covers);
        tiles.SetActive(true);

        var hero = Hero(Vector3.zero);
        foreach (var item in items)
            hero.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(item));
        foreach (var sceneObject in sceneObjects)
            sceneObject.SetActive(true);

        var director = Inactive("GameplayDirector");
        Set(director.AddComponent<FTUXComponent>(), "eventType", FTUXEventTypes.GameplayLoaded);
        Set(director.AddComponent<GameplayDirector>(), "cameraZone", Child<CameraZoneController>(director.transform, "CameraZone"),
            "pauseMenu", pauseMenu ?? Inactive("PauseMenu").AddComponent<PauseMenuController>());
        director.SetActive(true);
        Engine.Step();
        return hero;
    }

    /// <summary>
    /// The main camera with its shake, transitions, rooms, letterbox and colour effect, driven by the
    /// game's CameraController, or without it ending transitions at once.
    /// </summary>
    public static Camera MainCamera(bool controller = true)
    {
        var go = Inactive("Main Camera");
        var camera = go.AddComponent<Camera>();
        go.AddComponent<ProCamera2D>();
        go.AddComponent<ProCamera2DShake>();
        go.AddComponent<ProCamera2DTransitionsFX>();
        go.AddComponent<ProCamera2DRooms>();
        go.AddComponent<ProCamera2DNumericBoundaries>();
        go.AddComponent<AmplifyColorEffect>();
        Set(go.AddComponent<LetterboxController>(), "letterboxRange", new Vector2(0, 0.1f), "animationTime", 0.2f,
            "letterboxCanvasPanel", Child<RectTransform>(go.transform, "Letterbox"));
        if (controller)
            go.AddComponent<CameraController>();
        else
            EndCameraTransitions(go);
        go.SetActive(true);
        return camera;
    }

    /// <summary>The UI canvas: the item text, the UI root and the pause menu with its hint list.</summary>
    static PauseMenuController Canvas()
    {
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
        return pauseMenu;
    }

    /// <summary>The hero as its prefab holds it: body, movements, inputs, feedback objects.</summary>
    public static Hero Hero(Vector3 position)
    {
        var go = Inactive("Hero");
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Character>();
        go.AddComponent<CharacterHealth>();
        Child<SpriteRenderer>(go.transform, "Body").gameObject.AddComponent<Animator>();
        Child<GroundMovement_Digital>(go.transform, "Ground");
        Child<AirMovement_Variable>(go.transform, "Air");
        Set(go.AddComponent<HeroLaunchable>(), "dummy", new GameObject("HeroDummy").AddComponent<SpriteRenderer>().gameObject);
        var hero = go.AddComponent<Hero>();
        hero.manualInput = go.AddComponent<StandardInput>();
        hero.automaticInput = go.AddComponent<AutomaticInput>();
        hero.exclamationMark = Node(go.transform, "Exclamation").gameObject;
        hero.itemCollectedParticles = Child<ParticleSystem>(go.transform, "ItemParticles");
        hero.jumpAudioSource = hero.healSound = hero.heavyLandingSound = go.AddComponent<AudioSource>();
        var headbutt = Child<BoxCollider2D>(go.transform, "Headbutt");
        headbutt.gameObject.AddComponent<SuperLonkHeadbutts>();
        hero.headbuttCollider = headbutt.gameObject;
        hero.superLonkPortrait = Node(go.transform, "SuperPortrait").gameObject;
        hero.darkLordPortrait = Node(go.transform, "DarkPortrait").gameObject;
        hero.hurtParticles = Child<ParticleSystem>(go.transform, "Hurt");
        hero.fireTrinketSphere = Inactive("FireTrinketSphere");
        hero.fireTrinketRespawnEffect = go.AddComponent<ParticleSystem>();
        hero.humanSuperGoreParticles = hero.minionSuperGoreParticles = Node(go.transform, "Gore").gameObject;
        Set(hero, "FTUXPickupItem", go.AddComponent<FTUXComponent>(), "FTUXUseItem", go.AddComponent<FTUXComponent>());
        go.SetActive(true);
        return hero;
    }

    /// <summary>An item prefab as the project holds it: under an inactive holder, so only its clones live.</summary>
    public static T Prefab<T>(ItemTypes type, params object[] namesAndValues) where T : CharacterItem =>
        Set(Set(Prefab(type.ToString()).AddComponent<T>(), "itemType", type), namesAndValues);

    public static GameObject Prefab(string name)
    {
        if (prefabs == null)
            prefabs = Inactive("Prefabs").transform;
        return Node(prefabs, name).gameObject;
    }

    /// <summary>A trigger area of the given kind with its trigger collider.</summary>
    public static T Area<T>(string name) where T : TriggerArea
    {
        var go = Inactive(name);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var area = go.AddComponent<T>();
        go.SetActive(true);
        return area;
    }

    /// <summary>A breakable pot with its sprite, collider and sound.</summary>
    public static GameObject Pot()
    {
        var pot = Inactive("Pot");
        pot.AddComponent<SpriteRenderer>();
        pot.AddComponent<BoxCollider2D>();
        pot.AddComponent<AudioSource>();
        pot.AddComponent<PotBraker>();
        pot.SetActive(true);
        return pot;
    }

    /// <summary>The speech bubble: its lines, bubble image, portrait, plain and emote texts.</summary>
    public static ChatManager Chat()
    {
        var go = Inactive("ChatManager");
        var chat = go.AddComponent<ChatManager>();
        chat.lineRenderer = Child<LineRenderer>(go.transform, "Line");
        chat.lineRendererBack = Child<LineRenderer>(go.transform, "LineBack");
        chat.chatImage = Child<Image>(go.transform, "Bubble");
        chat.chatPortrait = Child<Image>(go.transform, "Portrait");
        chat.text = Text(go.transform);
        var emotes = Inactive("EmoteText", go.transform);
        chat.emoteText = Set(emotes.AddComponent<TwitchEmoteText>(), "text", emotes.AddComponent<TextMeshProUGUI>());
        emotes.SetActive(true);
        go.SetActive(true);
        Engine.Step();
        return chat;
    }

    /// <summary>
    /// The narration box of the gameplay UI, with its header, text, background and footer; inactive
    /// until the scene starts (it needs the camera).
    /// </summary>
    public static NarrativeController NarrationBox()
    {
        NewEventSystem();
        var box = Inactive("Narration");
        box.AddComponent<DOTweenAnimation>().duration = 0.3f;
        box.AddComponent<FTUXComponent>();

        var footer = Inactive("Footer", box.transform);
        footer.AddComponent<CanvasGroup>().alpha = 0;
        var prompt = Text(footer.transform, "Prompt").gameObject.AddComponent<Localize>();
        var options = Child<NarrativeInteractionOptionsController>(footer.transform, "Options");
        var template = Child<Button>(options.transform, "Option");
        Text(template.transform, "Label").gameObject.AddComponent<Localize>();
        Set(options, "optionTemplate", template);
        Set(footer.AddComponent<FooterController>(), "playerInteractionMessajeKey", prompt, "options", options);

        var background = Child<Image>(box.transform, "Background");
        background.color = new Color(0, 0, 0, 0.8f);
        return Set(box.AddComponent<NarrativeController>(), "header", Text(box.transform, "Header"), "narrativeText", Text(box.transform),
            "footer", footer.GetComponent<FooterController>(), "background", background);
    }

    /// <summary>
    /// The ending scene: the camera, its texts, and the collection of ending objects, one per
    /// ending prefab, in ending order.
    /// </summary>
    public static EndingDirector Ending()
    {
        MainCamera();
        var collection = new GameObject("Endings").transform;
        var endings = new List<EndingBehaviour>(Resources.LoadAll<EndingBehaviour>("Endings/Prefabs"));
        endings.Sort((a, b) => a.endingData.endingType.CompareTo(b.endingData.endingType));
        foreach (var prefab in endings)
            Object.Instantiate(prefab, collection);

        var go = Inactive("EndingDirector");
        var director = go.AddComponent<EndingDirector>();
        director.endingsCollection = collection;
        director.endHaikuText = Text(go.transform, "Haiku");
        director.endIndexText = Text(go.transform, "Index");
        director.gameOverText = Text(go.transform, "GameOver");
        director.pressAnyButtonText = Text(go.transform, "PressAnyButton");
        director.pressAnyButtonText.gameObject.SetActive(false);
        director.gameOverTextPanel = new GameObject("GameOverPanel");
        director.endingNumber = new LocalizeString { key = "ui/ending/number" };
        go.SetActive(true);
        return director;
    }

    /// <summary>Plays the ending scene until it waits for a key, then presses one.</summary>
    public static void WatchEnding(EndingDirector director)
    {
        for (int i = 0; i < 5000 && !director.pressAnyButtonText.gameObject.activeSelf; i++)
            Engine.Step();
        Engine.Step();
        Press(KeyCode.Space);
        Wait(1);
    }
}
