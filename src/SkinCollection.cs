using System;
using System.Collections.Generic;
using System.Linq;
using RSG;

/// <summary>
/// A source of hero skins keyed by ID. Lookups and listings answer through promises; a missing ID
/// rejects.
/// </summary>
public abstract class SkinCollection
{
    protected readonly Dictionary<ulong, SkinDataInfo> skins = new Dictionary<ulong, SkinDataInfo>();

    public virtual IPromise<SkinDataInfo> this[ulong id]
    {
        get
        {
            var result = new Promise<SkinDataInfo>();
            if (skins.TryGetValue(id, out var skin))
                result.Resolve(skin);
            else
                result.Reject(new KeyNotFoundException("Skin not found: " + id));
            return result;
        }
    }

    public virtual IPromise<SkinDataInfo[]> AllAvailableSkins => PromiseUtils.CreateDummyPromise(skins.Values.ToArray());

    public virtual IPromise Refresh() => PromiseUtils.CreateDummyPromise();

    public IPromise<bool> Remove(ulong id) => PromiseUtils.CreateDummyPromise(skins.Remove(id));

    protected virtual SkinSourceType SourceType => SkinSourceType.Unlockable;

    /// <summary>
    /// Stores the skin once it arrives, under this collection's ID and source.
    /// </summary>
    public IPromise<SkinDataInfo> SetAsync(ulong id, IPromise<SkinDataInfo> data)
    {
        var result = new Promise<SkinDataInfo>();
        data.Then(skin =>
        {
            skin.source = SourceType;
            skins[id] = skin;
            result.Resolve(skin);
        }, result.Reject);
        return result;
    }

    internal static SkinDataInfo CreateSkin(SkinSourceType source, CharacterModItem item)
    {
        var data = new SkinData { ID = item.fileId.m_PublishedFileId, name = item.title, owner = item.owner, item = item };
        // The sprites follow the sheet that the download brings; until it comes, the model's.
        item.spritesheetTex.onValueChanged += sheet => data.sprites.Value = HeroSpriteSheetUtils.CreateSpriteSheet(sheet);
        data.sprites.Value = item.spritesheetTex.Value != null ? HeroSpriteSheetUtils.CreateSpriteSheet(item.spritesheetTex.Value) : HeroSpriteSheetUtils.PlaceholderSpriteSheet;
        if (item.spritesheetTex.Value == null)
            Atto.Core.Get<IModService>().Download(item);
        return new SkinDataInfo(source, data);
    }
}

/// <summary>
/// The skins that come with the game, one per HeroSkinTypes value, with its number as ID. Only
/// Normal and the skins of the unlocked endings are listed as available.
/// </summary>
public class UnlockableSkinCollection : SkinCollection
{
    public UnlockableSkinCollection()
    {
        foreach (HeroSkinTypes type in Enum.GetValues(typeof(HeroSkinTypes)))
            skins[(ulong)type] = new SkinDataInfo(SkinSourceType.Unlockable, new SkinData { ID = (ulong)type, name = type.ToString(), sprites = { Value = HeroSpriteSheetUtils.PlaceholderSpriteSheet } });
    }

    public SkinDataInfo Default => skins[(ulong)HeroSkinTypes.Normal];

    public SkinDataInfo Placeholder => skins[(ulong)HeroSkinTypes.Placeholder];

    public override IPromise<SkinDataInfo[]> AllAvailableSkins =>
        PromiseUtils.CreateDummyPromise(Atto.Core.Get<IProgressionService>().GetAvailableSkins().Select(type => skins[(ulong)type]).ToArray());
}

/// <summary>
/// Skins from the mod service, fetched on first use and again on each Refresh.
/// </summary>
public abstract class SkinLazyCollection : SkinCollection
{
    protected static IModService modService => Atto.Core.Get<IModService>();

    private IPromise loading;

    protected abstract Func<IPromise<List<CharacterModItem>>> ModServiceQuery { get; set; }

    protected abstract override SkinSourceType SourceType { get; }

    public override IPromise<SkinDataInfo> this[ulong id] => Loaded().Then(() => base[id]);

    public override IPromise<SkinDataInfo[]> AllAvailableSkins => Loaded().Then(() => base.AllAvailableSkins);

    public override IPromise Refresh()
    {
        loading = null;
        return Loaded();
    }

    protected virtual void FillDictionary(List<CharacterModItem> items)
    {
        foreach (var item in items)
            Add(item);
    }

    protected void Add(CharacterModItem item)
    {
        var skin = CreateSkin(SourceType, item);
        skins[skin.ID] = skin;
    }

    private IPromise Loaded()
    {
        if (loading == null)
        {
            loading = ModServiceQuery().Then(items =>
            {
                skins.Clear();
                FillDictionary(items);
            });
        }
        return loading;
    }
}

/// <summary>
/// The skins the player published.
/// </summary>
public class CreatedSkinCollection : SkinLazyCollection
{
    public CreatedSkinCollection()
    {
        ModServiceQuery = modService.QueryAllPublishedMods;
    }

    protected override Func<IPromise<List<CharacterModItem>>> ModServiceQuery { get; set; }

    protected override SkinSourceType SourceType => SkinSourceType.Created;
}

/// <summary>
/// Skins of the mod database the player has not subscribed to; they are looked up, never listed.
/// </summary>
public class UnsubscribedSkinsCollection
{
    private static IModService modService => Atto.Core.Get<IModService>();

    public IPromise<SkinDataInfo> this[ulong id] => modService.QueryModsFromDatabase(id).Then(item => SkinCollection.CreateSkin(SkinSourceType.Unsubscribed, item));

    /// <summary>
    /// A random skin of the first database page that none of the given skins has; rejects when
    /// there is none.
    /// </summary>
    public IPromise<SkinDataInfo> Random(IPromise<SkinDataInfo[]> all)
    {
        var result = new Promise<SkinDataInfo>();
        all.Then(owned => modService.QueryModsFromDatabase(1u).Then(items =>
        {
            var fresh = items.Where(item => !owned.Any(skin => skin.ID == item.fileId.m_PublishedFileId)).ToList();
            if (fresh.Count == 0)
                result.Reject(new InvalidOperationException("No new skin available"));
            else
                result.Resolve(SkinCollection.CreateSkin(SkinSourceType.Unsubscribed, fresh[UnityEngine.Random.Range(0, fresh.Count)]));
        }, result.Reject), result.Reject);
        return result;
    }
}
