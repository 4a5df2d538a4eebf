// Test helper: the objects the gameplay scene holds, with their serialized fields filled as the inspector would.
using System;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using PlatformerPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class PlayScene
{
    /// <summary>Sets serialized fields by name, private ones too, as the inspector does.</summary>
    public static T Set<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            var t = target.GetType();
            FieldInfo f = null;
            for (; f == null && t != null; t = t.BaseType)
                f = t.GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            f.SetValue(target, namesAndValues[i + 1]);
        }
        return target;
    }

    /// <summary>An inactive object, so that its components get their fields before Awake.</summary>
    public static GameObject Inactive(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static T Child<T>(Transform parent, string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>The camera, the hero and the gameplay director, started.</summary>
    public static Hero Gameplay()
    {
        var camera = Inactive("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<ProCamera2D>();
        Set(camera.AddComponent<LetterboxController>(), "letterboxCanvasPanel", new GameObject("Letterbox", typeof(RectTransform)).GetComponent<RectTransform>());
        camera.SetActive(true);

        var hero = Inactive("Hero");
        hero.AddComponent<BoxCollider2D>();
        Child<SpriteRenderer>(hero.transform, "Sprite").gameObject.AddComponent<Animator>();
        Child<GroundMovement_Digital>(hero.transform, "Movement");
        hero.AddComponent<Character>();
        hero.AddComponent<CharacterHealth>();
        var heroComponent = Set(hero.AddComponent<Hero>(), "exclamationMark", Inactive("Exclamation", hero.transform),
            "manualInput", hero.AddComponent<StandardInput>(), "automaticInput", hero.AddComponent<AutomaticInput>());
        hero.SetActive(true);

        var director = Inactive("GameplayDirector");
        director.AddComponent<FTUXComponent>();
        Set(director.AddComponent<GameplayDirector>(), "cameraZone", Child<CameraZoneController>(director.transform),
            "pauseMenu", Inactive("PauseMenu").AddComponent<PauseMenuController>());
        director.SetActive(true);
        Engine.Step();
        return heroComponent;
    }

    /// <summary>The speech bubble with its plain and emote texts.</summary>
    public static ChatManager Chat()
    {
        var go = Inactive("ChatManager");
        var chat = go.AddComponent<ChatManager>();
        chat.lineRenderer = Child<LineRenderer>(go.transform);
        chat.lineRendererBack = Child<LineRenderer>(go.transform);
        chat.chatImage = Child<Image>(go.transform);
        chat.chatPortrait = Child<Image>(go.transform);
        chat.text = Child<TextMeshProUGUI>(go.transform);
        var emoteText = Inactive("EmoteText", go.transform);
        chat.emoteText = Set(emoteText.AddComponent<TwitchEmoteText>(), "text", emoteText.AddComponent<TextMeshProUGUI>());
        emoteText.SetActive(true);
        go.SetActive(true);
        Engine.Step();
        return chat;
    }
}
