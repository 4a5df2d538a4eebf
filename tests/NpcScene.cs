// Test helper: the gameplay objects that the NPC, narration, cinematic and boss scenes hold, with
// their serialized fields filled as the inspector would.
using System;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using PlatformerPro;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class NpcScene
{
    /// <summary>Sets serialized fields by name (private ones too, declared anywhere up the hierarchy).</summary>
    public static T Set<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
            Field(target, (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
        return target;
    }

    public static object Get(object target, string name) => Field(target, name).GetValue(target);

    static FieldInfo Field(object target, string name)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
                return field;
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + name);
    }

    /// <summary>An inactive object, so that its components wait for their fields before Awake.</summary>
    public static GameObject Inactive(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static T Child<T>(Transform parent, string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>Boots the game and opens the gameplay scene, as the loading screen does.</summary>
    public static void Boot()
    {
        TestGame.Boot();
        UnityEngine.SceneManagement.SceneManager.LoadScene("5.Gameplay");
        Engine.Step();
    }

    public static IEventService Events => Atto.Core.Get<IEventService>();

    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>Runs frames for the given seconds of game time.</summary>
    public static void Wait(float seconds) => Engine.Run(Mathf.CeilToInt(seconds * 60f) + 1);

    /// <summary>Counts the events of type T triggered from now on.</summary>
    public static Func<int> Count<T>()
    {
        int count = 0;
        Events.Suscribe<T>(null, e => count++);
        return () => count;
    }

    /// <summary>
    /// The gameplay scene's frame: the camera with its letterbox, the camera zone, the hero and the
    /// director, started after the given scene objects wake up. The camera's transitions end at once.
    /// </summary>
    public static Hero Gameplay(params GameObject[] sceneObjects)
    {
        var camera = Inactive("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<ProCamera2D>();
        Set(camera.AddComponent<LetterboxController>(), "letterboxRange", new Vector2(0, 0.1f), "animationTime", 0.2f,
            "letterboxCanvasPanel", new GameObject("Letterbox", typeof(RectTransform)).GetComponent<RectTransform>());
        camera.SetActive(true);
        Events.Suscribe<E_CameraTransitionExit>(camera, e => e.OnTransitionExitEnded?.Invoke());

        var hero = Inactive("Hero");
        hero.AddComponent<BoxCollider2D>();
        Child<SpriteRenderer>(hero.transform, "Sprite").gameObject.AddComponent<Animator>();
        Child<GroundMovement_Digital>(hero.transform, "Movement");
        var character = hero.AddComponent<Character>();
        hero.AddComponent<CharacterHealth>();
        var heroComponent = hero.AddComponent<Hero>();
        Set(heroComponent, "exclamationMark", Inactive("Exclamation", hero.transform),
            "manualInput", hero.AddComponent<StandardInput>(), "automaticInput", hero.AddComponent<AutomaticInput>());
        hero.SetActive(true);
        foreach (var sceneObject in sceneObjects)
            sceneObject.SetActive(true);

        var director = Inactive("GameplayDirector");
        var zone = Child<CameraZoneController>(director.transform, "CameraZone");
        director.AddComponent<FTUXComponent>();
        Set(director.AddComponent<GameplayDirector>(), "cameraZone", zone,
            "pauseMenu", Inactive("PauseMenu").AddComponent<PauseMenuController>());
        director.SetActive(true);
        Engine.Step();
        return heroComponent;
    }

    /// <summary>The speech bubble: its line, bubble image, portrait and text.</summary>
    public static ChatManager Chat()
    {
        var go = Inactive("ChatManager");
        var chat = go.AddComponent<ChatManager>();
        chat.lineRenderer = Child<LineRenderer>(go.transform, "Line");
        chat.lineRendererBack = Child<LineRenderer>(go.transform, "LineBack");
        chat.chatImage = Child<Image>(go.transform, "Bubble");
        chat.chatPortrait = Child<Image>(go.transform, "Portrait");
        chat.text = Child<TextMeshProUGUI>(go.transform, "Text");
        chat.emoteText = Child<TwitchEmoteText>(go.transform, "EmoteText");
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
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var box = Inactive("Narration");
        box.AddComponent<DOTweenAnimation>().duration = 0.3f;
        box.AddComponent<FTUXComponent>();

        var footer = Inactive("Footer", box.transform);
        footer.AddComponent<CanvasGroup>().alpha = 0;
        var prompt = Child<TextMeshProUGUI>(footer.transform, "Prompt").gameObject.AddComponent<Localize>();
        var options = Child<NarrativeInteractionOptionsController>(footer.transform, "Options");
        var template = Child<Button>(options.transform, "Option");
        Child<TextMeshProUGUI>(template.transform, "Label").gameObject.AddComponent<Localize>();
        Set(options, "optionTemplate", template);
        Set(footer.AddComponent<FooterController>(), "playerInteractionMessajeKey", prompt, "options", options);

        var background = Child<Image>(box.transform, "Background");
        background.color = new Color(0, 0, 0, 0.8f);
        var narration = box.AddComponent<NarrativeController>();
        Set(narration, "header", Child<TextMeshProUGUI>(box.transform, "Header"),
            "narrativeText", Child<TextMeshProUGUI>(box.transform, "Text"),
            "footer", footer.GetComponent<FooterController>(), "background", background);
        return narration;
    }
}
