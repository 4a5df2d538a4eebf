// Jobs M1-M6: cheat codes, the Discord joiner, the StreamingAssets folder, the saving icon, touch sprites, editor helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using PlatformerPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class MiscTests
{
    static Sprite NewSprite() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    [Fact]
    public void M1_TypedCheatCodeRunsItsAction()
    {
        World();
        var go = Inactive("Cheats");
        var actions = go.AddComponent<CheatActions>();
        Set(go.AddComponent<CheatCodes>(), "maxBufferCapacity", 6, "cheatCodes", new Dictionary<string, Action> { ["KOPU"] = actions.UnlockKopuSkin });
        go.SetActive(true);

        foreach (var key in new[] { KeyCode.X, KeyCode.K, KeyCode.O, KeyCode.P, KeyCode.U })
            Press(key);
        Assert.Equal(HeroSkinTypes.Kopu, Atto.Core.Get<IHeroSkinsService>().Current.HeroSkinTypesID);
    }

    [Fact]
    public void M2_DiscordJoinerOpensTheInviteFetchedFromItsAddress()
    {
        // Each run gets its own folder under the temp path, named by a GUID in "N" format (32 hex
        // digits, no dashes), so runs never share a discord.json.
        var root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "discord.json"), "{ \"url\": \"https://discord.example/invite\" }");
        // The test relies on UrlUtils.RootSetting pointing fetched addresses at this folder, so
        // the invite URL is read from the local discord.json; the finally block clears the
        // variable again for other tests.
        Environment.SetEnvironmentVariable(UrlUtils.RootSetting, root);
        try
        {
            var hero = World();
            new GameObject("Input").AddComponent<MultiInput>();
            var joiner = new GameObject("Discord").AddComponent<DiscordJoiner>();
            // Touching the hero and pressing action starts the join, and five engine steps give
            // the fetch time to settle before the opened URL is read.
            Touch(joiner, hero);
            Action();
            Engine.Run(5);
            Assert.Equal("https://discord.example/invite", Application.OpenedURLs.Last());
            // Straight after opening the invite the joiner refuses further interaction, and only
            // after the wait is it available again, so one press can't open the invite twice in a
            // row.
            Assert.False(joiner.IsInteractionAvailable);
            Wait(10);
            Assert.True(joiner.IsInteractionAvailable);

            // Cutting the JSON off after "url": leaves an unterminated object, so the next fetch
            // must fail to parse.
            File.WriteAllText(Path.Combine(root, "discord.json"), "{ \"url\": ");
            Exception error = null;
            // The failure must arrive through the second callback of Then as a Newtonsoft
            // JsonException, not through the first.
            UrlUtils.GetResource<DiscordServerData>("https://discord.example/discord.json", joiner).Then(data => { }, e => error = e);
            // One step lets the pending fetch settle before error is read.
            Engine.Step();
            Assert.IsAssignableFrom<Newtonsoft.Json.JsonException>(error);
        }
        finally
        {
            Environment.SetEnvironmentVariable(UrlUtils.RootSetting, null);
        }
    }

    [Fact]
    public void M3_ButtonOpensTheStreamingAssetsFolder()
    {
        TestGame.Boot();
        var button = new GameObject("Open folder").AddComponent<Button>();
        button.gameObject.AddComponent<OpenStreamingAssets>();
        // The step lets OpenStreamingAssets set itself up on the button before the click is
        // simulated through onClick.Invoke.
        Engine.Step();
        button.onClick.Invoke();
        Assert.Equal(Application.dataPath + "/StreamingAssets", Application.OpenedURLs.Last());
    }

    [Fact]
    public void M4_SavingIconFadesInThenOut()
    {
        TestGame.Boot();
        // Every component is added while the object is inactive, so SaveInProgressController finds
        // the CanvasGroup, the fade tween and the child Animator when the object is switched on.
        var go = Inactive("Saving");
        var group = go.AddComponent<CanvasGroup>();
        var fade = go.AddComponent<DOTweenAnimation>();
        fade.animationType = DOTweenAnimationType.Fade;
        fade.endValueFloat = 1;
        fade.duration = 0.25f;
        Child<Animator>(go.transform);
        go.AddComponent<SaveInProgressController>();
        go.SetActive(true);
        Engine.Step();

        // The 0.5 wait covers the 0.25 fade, so alpha has reached endValueFloat 1; after 3.5 more,
        // 4 in all, the icon must be back at alpha 0.
        SaveInProgressController.DisplaySaveInProgress();
        Wait(0.5f);
        Assert.Equal(1f, group.alpha);
        Wait(3.5f);
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void M5_TouchControlsSwapTheirSprites()
    {
        TestGame.Boot();
        Sprite up = NewSprite(), down = NewSprite(), neutral = NewSprite(), positive = NewSprite(), negative = NewSprite();
        // The assertions read a SpriteRenderer that comes with the button component; Pressed must
        // show the down sprite and Released put the up sprite back.
        var button = Set(new GameObject("Jump").AddComponent<TouchButtonSpriteReplacement>(), "up", up, "down", down);
        button.SendMessage("Pressed");
        Assert.Same(down, button.GetComponent<SpriteRenderer>().sprite);
        button.SendMessage("Released");
        Assert.Same(up, button.GetComponent<SpriteRenderer>().sprite);

        var axis = Set(new GameObject("Move").AddComponent<TouchAxisSpriteReplacement>(), "neutral", neutral, "positive", positive, "negative", negative);
        var touch = axis.GetComponent<TwoButtonTouchAxis>();
        var renderer = axis.GetComponent<SpriteRenderer>();
        // A step follows each value change because the sprite is only swapped on a frame: -1 gives
        // negative, 1 positive and 0 neutral.
        touch.Value = -1;
        Engine.Step();
        Assert.Same(negative, renderer.sprite);
        touch.Value = 1;
        Engine.Step();
        Assert.Same(positive, renderer.sprite);
        touch.Value = 0;
        Engine.Step();
        Assert.Same(neutral, renderer.sprite);
    }

    [Fact]
    public void M6_EditorHelpersNameEndingsAndFixRooms()
    {
        TestGame.Boot();
        var ending = new GameObject("Ending").AddComponent<EndingBehaviour>();
        ending.endingData.endingType = EndingTypes.StayAfk;
        // OnValidate names the object from its ending type; the whole name is compared, number
        // part included.
        ending.SendMessage("OnValidate");
        Assert.Equal("Ending011_StayAfk", ending.name);

        var rooms = new GameObject("Camera").AddComponent<ProCamera2DRooms>();
        rooms.Rooms.Add(new Room { ID = "Castle" });
        rooms.Rooms.Add(new Room { ID = "Forest" });
        var fixer = rooms.gameObject.AddComponent<RoomFixer>();
        fixer.roomTemplate = new Room { TransitionDuration = 0.3f, TransitionEaseType = EaseType.Linear };
        // Both rooms start with default transitions; ApplyRoomTemplate must copy the template's
        // 0.3 duration and Linear ease into every room, checked as one tuple per room.
        fixer.SendMessage("ApplyRoomTemplate");
        Assert.All(rooms.Rooms, room => Assert.Equal((0.3f, EaseType.Linear), (room.TransitionDuration, room.TransitionEaseType)));
    }
}
