// Test helper: the gameplay and ending-scene objects that the endings, whistle, hint and progress
// jobs run in, with their serialized fields filled as the inspector would.
using System;
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Input = UnityEngine.Input;

public static class EndingScene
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

    public static IEventService Events => Atto.Core.Get<IEventService>();
    public static IProgressionService Progression => Atto.Core.Get<IProgressionService>();
    public static ISessionService Session => Atto.Core.Get<ISessionService>();

    public static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Runs frames for the given seconds of game time.</summary>
    public static void Wait(float seconds) => Engine.Run(Mathf.CeilToInt(seconds * 60f) + 1);

    /// <summary>The events of type T triggered from now on.</summary>
    public static List<T> Record<T>()
    {
        var list = new List<T>();
        Events.Suscribe<T>(null, list.Add);
        return list;
    }

    static readonly List<string> lines = new List<string>();

    static EndingScene() => Application.logMessageReceived += (line, stack, type) => lines.Add(line);

    /// <summary>The log lines printed from now on (the analytics stand-in logs each event).</summary>
    public static List<string> Log()
    {
        lines.Clear();
        return lines;
    }

    /// <summary>A value saved in the current slot, read back from the save file on disk.</summary>
    public static T Saved<T>(string key, T defaultValue)
    {
        T value = defaultValue;
        var slot = Atto.Core.Get<ISaveSlotService>().CurrentSlot;
        new BinaryFileDatabase(Bootstrap.GenerateSavePath("game.sav")).Load($"Slot_{slot}_{key}", defaultValue).Done(v => value = v);
        return value;
    }

    /// <summary>The main camera with its transitions, letterbox and colour effect, driven by the game's CameraController.</summary>
    public static Camera Camera()
    {
        var go = Inactive("Main Camera");
        var camera = go.AddComponent<Camera>();
        go.AddComponent<ProCamera2D>();
        go.AddComponent<ProCamera2DTransitionsFX>();
        go.AddComponent<ProCamera2DRooms>();
        go.AddComponent<ProCamera2DNumericBoundaries>();
        go.AddComponent<AmplifyColorEffect>();
        Set(go.AddComponent<LetterboxController>(), "letterboxRange", new Vector2(0, 0.1f), "animationTime", 0.2f,
            "letterboxCanvasPanel", new GameObject("Letterbox", typeof(RectTransform)).GetComponent<RectTransform>());
        go.AddComponent<CameraController>();
        go.SetActive(true);
        return camera;
    }

    /// <summary>
    /// The gameplay scene as the loading screen leaves it: the camera, the hero (with the given
    /// items) and the director, started.
    /// </summary>
    public static Hero Gameplay(params ItemTypes[] items)
    {
        Atto.Core.Get<ISceneService>().GoToGamePlay();
        SceneManager.LoadScene("5.Gameplay");
        return Level(items);
    }

    /// <summary>The gameplay scene's camera, tilemap, hero and director, started in the scene already loaded.</summary>
    public static Hero Level(params ItemTypes[] items)
    {
        Camera();
        var tiles = new GameObject("Tilemaps");
        tiles.AddComponent<TilemapManager>().solidGroundTilemap = Child<Tilemap>(tiles.transform, "Ground");

        var heroComponent = WorldScene.Hero(Vector3.zero);
        heroComponent.headbuttCollider = Inactive("Headbutt", heroComponent.transform);
        foreach (var item in items)
            heroComponent.ActivateSkill(Atto.Core.Get<IResourceService>().GetItem(item));

        var director = Inactive("GameplayDirector");
        Set(director.AddComponent<FTUXComponent>(), "eventType", FTUXEventTypes.GameplayLoaded);
        Set(director.AddComponent<GameplayDirector>(), "cameraZone", Child<CameraZoneController>(director.transform, "CameraZone"),
            "pauseMenu", Inactive("PauseMenu").AddComponent<PauseMenuController>());
        director.SetActive(true);
        Engine.Step();
        return heroComponent;
    }

    /// <summary>Holds a key for one frame, then releases it.</summary>
    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
    }

    /// <summary>Sends a 2D trigger message to the object, as the physics engine would.</summary>
    public static void Touch(Component area, Component other, string message = "OnTriggerEnter2D")
    {
        area.SendMessage(message, other.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The ending scene: the camera, its texts, and the collection of ending objects, one per
    /// ending prefab, in ending order.
    /// </summary>
    public static EndingDirector Ending()
    {
        Camera();
        var collection = new GameObject("Endings").transform;
        var prefabs = new List<EndingBehaviour>(Resources.LoadAll<EndingBehaviour>("Endings/Prefabs"));
        prefabs.Sort((a, b) => a.endingData.endingType.CompareTo(b.endingData.endingType));
        foreach (var prefab in prefabs)
            UnityEngine.Object.Instantiate(prefab, collection);

        var go = Inactive("EndingDirector");
        var director = go.AddComponent<EndingDirector>();
        director.endingsCollection = collection;
        director.endHaikuText = Child<TextMeshProUGUI>(go.transform, "Haiku");
        director.endIndexText = Child<TextMeshProUGUI>(go.transform, "Index");
        director.gameOverText = Child<TextMeshProUGUI>(go.transform, "GameOver");
        director.pressAnyButtonText = Child<TextMeshProUGUI>(go.transform, "PressAnyButton");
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
