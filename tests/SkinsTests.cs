/*
 * Tests hero skins on the Steam Workshop: publishing a sheet under another account, subscribing to
 * it, wearing it, cycling skins at a wardrobe, and rescuing a jailed hero whose skin then gets
 * subscribed. They also cover overlapping Workshop queries and uploading and listing the player's
 * own items. Sheet writes a painted PNG into a fresh folder, Published uploads it as another user,
 * and Available and Saved read back the service's skins and the slot's saved skin. Most service
 * calls return promises, so tests step the engine before asserting on values set in their
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using PlatformerPro;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class SkinsTests
{
    /// <summary>
    /// Steam ID of the other account that publishes skins here, so those items are not counted
    /// among the test player's own.
    /// </summary>
    const ulong Ann = 76561198000000002UL;

    /// <summary>A 72×72 sheet in a folder of its own, its stand cell and walk preview cell painted.</summary>
    static string Sheet(Color color, int size = 72)
    {
        // Paints columns 2 to 9 in rows 48 to 57 and 60 to 69, inside the 12-pixel cells that
        // start at (0,48) and (0,60); tests read the colour back at pixel (5,50).
        var sheet = new Texture2D(size, size);
        for (int x = 2; x < 10; x++)
            for (int y = 0; y < 10; y++)
            {
                sheet.SetPixel(x, 48 + y, color);
                sheet.SetPixel(x, 60 + y, color);
            }
        // A new GUID folder per sheet gives each upload a content folder of its own, and later
        // lets a test add a second sheet beside the first.
        string folder = Path.Combine(Application.persistentDataPath, "sheets", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "character.png"), sheet.EncodeToPNG());
        return Path.Combine(folder, "character.png");
    }

    /// <summary>A hero skin that another user published on the Workshop.</summary>
    internal static ulong Published(string title, Color color)
    {
        string sheet = Sheet(color);
        // The sheet's folder becomes the item's content and the sheet itself its preview, tagged
        // Character; only the new item's ID is returned.
        return SteamUGC.Publish(Ann, "Ann", title, "A hero", Path.GetDirectoryName(sheet), sheet, "Character").m_PublishedFileId;
    }

    static SpriteRenderer Body(Transform parent)
    {
        var body = Child<SpriteRenderer>(parent, "Body");
        // The body starts on the placeholder stand sprite, so a skin swap can be checked by sprite
        // name and identity.
        body.sprite = HeroSpriteSheetUtils.PlaceholderSpriteSheet["Lonk_Stand"];
        return body;
    }

    static SkinDataInfo Available(Func<SkinDataInfo, bool> match)
    {
        SkinDataInfo found = default;
        // found stays default until this callback runs, and the Workshop answer arrives only after
        // stepping.
        Atto.Core.Get<IHeroSkinsService>().AllAvailable.Then(all => found = all.First(match));
        // Steam answers the Workshop queries on a later frame.
        Engine.Run(2);
        return found;
    }

    static SkinDataInfo Saved()
    {
        SkinDataInfo saved = default;
        // No engine step runs here, so saved is set only if the load resolves during the call;
        // otherwise default is returned.
        SaveUtils.LoadCurrentSkin().Then(skin => saved = skin);
        return saved;
    }

    static SteamWorkshopUploader Uploader()
    {
        var go = Inactive("Uploader");
        var uploader = go.AddComponent<SteamWorkshopUploader>();
        // Set assigns the uploader's private fields by name, in name and value pairs. The object
        // stays inactive until they are filled, so the component starts with them in place.
        Set(uploader, "sheetPreview", Child<RawImage>(go.transform), "titleInput", Child<InputField>(go.transform, "Title"),
            "descriptionInput", Child<InputField>(go.transform, "Description"), "openButton", Child<Button>(go.transform, "Open"),
            "uploadButton", Child<Button>(go.transform, "Upload"), "uploadButtonText", Child<Text>(go.transform),
            "lowerPanelGroup", Child<CanvasGroup>(go.transform), "defaultCharacterSheet", Resources.Load<Texture2D>("Skins/Hero/Model"));
        go.SetActive(true);
        return uploader;
    }

    static void Upload(SteamWorkshopUploader uploader, string sheet, string title, string description)
    {
        // The file browser hands back this path when Open is clicked, so the uploader loads that
        // sheet.
        Crosstales.FB.FileBrowser.SelectedPath = sheet;
        Click(uploader.openButton);
        uploader.titleInput.text = title;
        uploader.descriptionInput.text = description;
        // One step lets the uploader react to the new sheet and text before Upload is clicked.
        Engine.Step();
        Click(uploader.uploadButton);
        // A garbage collection may run before Steam answers.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        // Two frames let Steam answer the upload request.
        Engine.Run(2);
    }

    /// <summary>K1: the chosen skin is saved in the slot and its sprites replace the hero's, by name.</summary>
    [Fact]
    public void ChosenSkinIsWornByTheHero()
    {
        TestGame.Boot();
        var id = Published("Knight", Color.red);
        var skins = Atto.Core.Get<IHeroSkinsService>();
        skins.Subscribe(id);
        var hero = Inactive("Hero");
        var body = Body(hero.transform);
        // The skin component is added while the hero is inactive, so it starts with the body
        // renderer already in its list.
        hero.AddComponent<SkinComponent>().skinnedSpriteRenderers = new[] { body };
        hero.SetActive(true);
        Engine.Step();

        bool set = false;
        // set turns true only if the promise from Set resolves during the two frames run next.
        skins.Set(Available(skin => skin.ID == id)).Then(() => set = true);
        Engine.Run(2);
        Assert.True(set);
        Assert.Equal("Lonk_Stand", body.sprite.name);
        // Pixel (5,50) is in the painted stand cell, so red there shows the sprite comes from the
        // published sheet. Its rect is that 12×12 cell, and its pivot sits 5 pixels up.
        Assert.Equal(Color.red, body.sprite.texture.GetPixel(5, 50));
        Assert.Equal(new Rect(0, 48, 12, 12), body.sprite.rect);
        Assert.Equal(5f, body.sprite.pivot.y, 4);
        Assert.Equal((SkinSourceType.Subscribed, id), (Saved().source, Saved().ID));

        // Setting the Normal type puts back the placeholder sprite itself and saves that type's
        // number as the skin ID.
        skins.Set(HeroSkinTypes.Normal);
        Engine.Step();
        Assert.Same(HeroSpriteSheetUtils.PlaceholderSpriteSheet["Lonk_Stand"], body.sprite);
        Assert.Equal((ulong)HeroSkinTypes.Normal, Saved().ID);
    }

    /// <summary>K2: at the wardrobe, right and left cycle the available skins on the hero; the action button leaves.</summary>
    [Fact]
    public void WardrobeCyclesTheHerosSkins()
    {
        var hero = World();
        var knight = Published("Knight", Color.red);
        Atto.Core.Get<IHeroSkinsService>().Subscribe(knight);
        // The hero already wears the second skin when the wardrobe's skin component starts.
        Atto.Core.Get<IHeroSkinsService>().Set(Available(skin => skin.ID == knight));
        Engine.Run(2);
        // The skins are reloaded, as after the Hero Creator, so the list arrives after the component starts.
        Atto.Core.Get<IHeroSkinsService>().Refresh();
        new GameObject("Input").AddComponent<MultiInput>();
        // The body is found by name and reset to the placeholder, so the wardrobe's changes show
        // on it.
        var body = hero.GetComponentsInChildren<SpriteRenderer>().First(r => r.name == "Body");
        body.sprite = HeroSpriteSheetUtils.PlaceholderSpriteSheet["Lonk_Stand"];
        var skin = hero.gameObject.AddComponent<SkinComponent>();
        skin.skinnedSpriteRenderers = new[] { body };
        var go = Inactive("Wardrobe");
        var door = go.AddComponent<SpriteRenderer>();
        var wardrobe = go.AddComponent<SkinWardrobe>();
        wardrobe.leftArrow = Child<Transform>(go.transform, "Left");
        wardrobe.rightArrow = Child<Transform>(go.transform, "Right");
        wardrobe.openSprite = HeroSpriteSheetUtils.PlaceholderSpriteSheet["Lonk_Walk_0"];
        wardrobe.closedSprite = HeroSpriteSheetUtils.PlaceholderSpriteSheet["Lonk_Walk_1"];
        // The wardrobe changes skins through the hero's own skin component.
        wardrobe.heroSkinComponent = skin;
        go.SetActive(true);
        Engine.Step();

        // Touching the wardrobe and pressing the action button opens it; twenty frames let the
        // opening finish.
        Touch(wardrobe, hero);
        Action();
        Engine.Run(20);
        Assert.True(wardrobe.InUse);
        Assert.Same(wardrobe.openSprite, door.sprite);
        Assert.Equal(Vector3.one, wardrobe.rightArrow.localScale);
        // Starting from the Knight skin, left goes back to Normal and saves it at once; right then
        // returns to the red Knight sheet.
        Press(KeyCode.LeftArrow);
        Assert.Same(HeroSpriteSheetUtils.PlaceholderSpriteSheet["Lonk_Stand"], body.sprite);
        Assert.Equal((ulong)HeroSkinTypes.Normal, Saved().ID);
        Press(KeyCode.RightArrow);
        Assert.Equal(Color.red, body.sprite.texture.GetPixel(5, 50));

        Action();
        Engine.Run(30);
        Assert.False(wardrobe.InUse);
        Assert.Same(wardrobe.closedSprite, door.sprite);
        // After closing, the hero still has the wardrobe as its interactable.
        Assert.Same(wardrobe, hero.Interactable);
    }

    /// <summary>K6: cutting a jail's rope subscribes to the jailed hero's Workshop skin; the jail is saved as opened and the hero joins.</summary>
    [Fact]
    public void RescuingAJailedHeroSubscribesItsSkin()
    {
        World();
        var id = Published("Knight", Color.red);
        // The rescued NPC prefab is built by hand from the parts the jail uses: a sprite, a chat,
        // loading particles and a localized chat key.
        var npc = Prefab("RescuedHero");
        npc.AddComponent<SpriteRenderer>();
        var recruit = npc.AddComponent<RescuedNPC>();
        recruit.chat = npc.AddComponent<DisplayChat>();
        recruit.loadingParticles = Child<ParticleSystem>(npc.transform, "Loading");
        recruit.chatKey = new LocalizedString { mTerm = "npcs/rescuedhero/chat" };
        var spawner = Inactive("Jails");
        spawner.AddComponent<JailSpawner>();
        // Two jails sit under one spawner; the test expects exactly one of them to be shown.
        var jails = Enumerable.Range(0, 2).Select(i =>
        {
            var jail = Inactive("Jail" + i, spawner.transform).AddComponent<HeroJail>();
            jail.gameObject.AddComponent<AudioSource>();
            jail.rescuedHeroNPC = npc;
            jail.capturedHero = Child<Transform>(jail.transform, "Captured");
            jail.jailSpriteRenderer = Child<SpriteRenderer>(jail.transform, "Cage");
            jail.openJailSprite = HeroSpriteSheetUtils.PlaceholderSpriteSheet["Lonk_Dead"];
            return jail;
        }).ToArray();
        spawner.SetActive(true);
        Engine.Run(2);

        var progression = Progression;
        // The shown jail is the one at the progression's CurrentJail index, and it carries the
        // published skin.
        var hung = jails[progression.CurrentJail];
        Assert.Single(jails, jail => jail.gameObject.activeSelf);
        Assert.True(hung.gameObject.activeSelf);
        Assert.Equal(id, hung.skin.ID);
        Assert.True(MinimapController.Data.jailVisible);

        var rope = new GameObject("Rope").AddComponent<RopeCutDetector>();
        rope.ropeFX = Child<AudioSource>(rope.transform, "FX").gameObject;
        rope.ropeFX.AddComponent<ParticleSystem>();
        rope.target = hung.gameObject;
        // Sending OnDamage with a sword calls the rope's damage handler directly, as a sword hit
        // would.
        rope.SendMessage("OnDamage", new Damage { item = ItemTypes.Sword, itemObject = Atto.Core.Get<IResourceService>().GetItem(ItemTypes.Sword) });
        Engine.Run(3);

        // Unity's overloaded == treats a destroyed object as null, so this checks that the rope
        // was destroyed.
        Assert.True(rope == null);
        Assert.Equal(-1, progression.CurrentJail);
        // The save slot holds -1 under CurrentCage; the default 99 would come back if nothing had
        // been saved.
        Assert.Equal(-1, Load("CurrentCage", 99));
        Assert.Same(HeroSpriteSheetUtils.PlaceholderSpriteSheet["Lonk_Dead"], hung.jailSpriteRenderer.sprite);
        Assert.False(MinimapController.Data.jailVisible);
        var joined = UnityEngine.Object.FindObjectOfType<RescuedNPC>();
        Assert.Equal(Color.red, joined.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(5, 50));
        Assert.Equal("Thanks for freeing me! I am Knight, drawn by Ann.", joined.chat.TextToDisplay);
        Assert.Equal("Knight joins your adventure!", TreasureTextManager.instance.text.text);
        // After the rescue the skin is listed with the Subscribed source.
        Assert.Equal(SkinSourceType.Subscribed, Available(skin => skin.ID == id).source);

        // A skin that is not on the Workshop: the subscription fails, and says so.
        Exception failure = null;
        // id + 1 names no published item, so the rejection callback runs within one step.
        Atto.Core.Get<IHeroSkinsService>().Subscribe(id + 1).Then(skin => { }, ex => failure = ex);
        Engine.Step();
        Assert.NotNull(failure);
    }

    /// <summary>K5 and K6: Workshop queries sent before the earlier ones answer each get their answer: a jail's new skin and a rescue's, the player's items for the list and for the skins.</summary>
    [Fact]
    public void WorkshopQueriesSentTogetherEachAnswer()
    {
        TestGame.Boot();
        var id = Published("Knight", Color.red);
        var mods = Atto.Core.Get<IModService>();
        var answers = new List<string>();
        // All four requests go out before any step, and the answers are expected in the order they
        // were sent. Both 1u and id resolve to the Knight item, and the player's own list is empty
        // because that item belongs to the other account.
        mods.QueryModsFromDatabase(1u).Then(items => answers.Add(items.Single().title));
        mods.QueryModsFromDatabase(id).Then(item => answers.Add(item.title));
        mods.QueryAllPublishedMods().Then(items => answers.Add("mine: " + items.Count));
        Atto.Core.Get<IHeroSkinsService>().Refresh().Then(() => answers.Add("skins"));
        Engine.Step();
        Assert.Equal(new[] { "Knight", "Knight", "mine: 0", "skins" }, answers);
    }

    /// <summary>
    /// Returns defaultValue unless the save slot's load resolves during the call, since no engine
    /// step runs.
    /// </summary>
    static T Load<T>(string key, T defaultValue)
    {
        T value = defaultValue;
        Atto.Core.Get<ISaveSlotService>().Load(key, defaultValue).Then(v => value = v);
        return value;
    }

    /// <summary>K4: a 72×72 sheet with a title and description is uploaded as a private item with its thumbnail, then updated.</summary>
    [Fact]
    public void UploaderCreatesAndUpdatesAWorkshopItem()
    {
        TestGame.Boot();
        var uploader = Uploader();
        // A 64×64 sheet leaves the upload button disabled, unlike the 72×72 sheet uploaded next.
        Crosstales.FB.FileBrowser.SelectedPath = Sheet(Color.blue, 64);
        Click(uploader.openButton);
        uploader.titleInput.text = "Blue";
        uploader.descriptionInput.text = "A blue hero";
        Engine.Step();
        Assert.False(uploader.uploadButton.interactable);

        var sheet = Sheet(Color.blue);
        Upload(uploader, sheet, "Blue", "A blue hero");
        var id = uploader.currentItem.fileId;
        Assert.NotEqual(PublishedFileId_t.Invalid, id);
        // After creating the item, the uploader opens the item's Workshop page for the new ID.
        Assert.Equal("https://steamcommunity.com/sharedfiles/filedetails/?id=" + id, Application.OpenedURLs.Last());
        // The button text changes, and the next click updates this item instead of creating
        // another.
        Assert.Equal("Update character", uploader.uploadButtonText.text);

        uploader.titleInput.text = "Deep blue";
        Engine.Step();
        // Only the title changed, so the description stays the one from the first upload.
        Click(uploader.uploadButton);
        Engine.Step();
        var mods = Atto.Core.Get<IModService>();
        CharacterModItem item = null;
        mods.QueryAllPublishedMods().Then(items => item = items.Single());
        Engine.Step();
        Assert.Equal((id, "Deep blue", "A blue hero"), (item.fileId, item.title, item.description));
        Assert.Equal(new[] { "Character" }, item.tags);
        var preview = new Texture2D(2, 2);
        // The uploaded preview is a 120×120 image made from the sheet rather than the sheet
        // itself: it is clear at (5,5) and blue at (25,5).
        Assert.True(preview.LoadImage(File.ReadAllBytes(item.previewImagePath)));
        Assert.Equal((120, 120), (preview.width, preview.height));
        Assert.Equal(Color.blue, preview.GetPixel(25, 5));
        Assert.Equal(Color.clear, preview.GetPixel(5, 5));

        // Another sheet picked from the same folder is the one watched: saving it reloads it.
        string other = Path.Combine(Path.GetDirectoryName(sheet), "other.png");
        File.Copy(Sheet(Color.red), other);
        Crosstales.FB.FileBrowser.SelectedPath = other;
        Click(uploader.openButton);
        // Overwriting the watched file with a green sheet is expected to make the uploader reload
        // it.
        File.Copy(Sheet(Color.green), other, true);
        // The reload is not immediate, so the loop sleeps 20 ms and steps up to 100 times, about
        // two seconds, before the final check.
        for (int i = 0; i < 100 && !uploader.currentItem.spritesheetTex.Value.GetPixel(5, 50).Equals(Color.green); i++)
        {
            System.Threading.Thread.Sleep(20);
            Engine.Step();
        }
        Assert.Equal(Color.green, uploader.currentItem.spritesheetTex.Value.GetPixel(5, 50));
    }

    /// <summary>K5: the player's items are listed five a page with their previews; a slot loads its item into the uploader.</summary>
    [Fact]
    public void PublishedItemsAreListedFiveAPage()
    {
        TestGame.Boot();
        var uploader = Uploader();
        for (int i = 0; i < 6; i++)
        {
            // CreateNewItem before each upload makes each of the six uploads a new item rather
            // than an update of the previous one.
            uploader.CreateNewItem();
            Upload(uploader, Sheet(Color.green), "Hero " + i, "Number " + i);
        }
        var go = Inactive("Items");
        var list = go.AddComponent<UserUGCManager>();
        list.prevButton = Child<Button>(go.transform, "Prev");
        list.nextButton = Child<Button>(go.transform, "Next");
        // Five slots make a page, so six items fill page one and leave one item on page two.
        list.ugcSlots = Enumerable.Range(0, 5).Select(i =>
        {
            var slot = Inactive("Slot" + i, go.transform).AddComponent<UGCSlot>();
            slot.previewImage = Child<Image>(slot.transform, "Preview");
            slot.addImage = Child<Image>(slot.transform, "Add");
            slot.gameObject.SetActive(true);
            return slot;
        }).ToList();
        go.SetActive(true);
        Engine.Run(2);

        Assert.Equal(6, list.userItems.Count);
        // Every slot on the first page shows a preview 120 pixels wide.
        Assert.All(list.ugcSlots, slot => Assert.Equal(120, slot.previewImage.sprite.texture.width));
        Assert.False(list.prevButton.interactable);
        Click(list.nextButton);
        Engine.Run(2);
        // On page two the first slot shows the sixth item's preview and the second slot shows the
        // add image.
        Assert.True(list.ugcSlots[0].previewImage.gameObject.activeSelf);
        Assert.True(list.ugcSlots[1].addImage.gameObject.activeSelf);
        Assert.False(list.nextButton.interactable);

        // Clicking a filled slot loads its item, with its 72-wide sheet, into the uploader;
        // clicking the add slot clears the uploader for a new item.
        list.ugcSlots[0].OnClick();
        Assert.Equal("Hero 5", uploader.titleInput.text);
        Assert.Equal(72, ((Texture2D)uploader.sheetPreview.texture).width);
        list.ugcSlots[1].OnClick();
        Assert.Equal("", uploader.titleInput.text);
        Assert.Equal(PublishedFileId_t.Invalid, uploader.currentItem.fileId);
    }
}
