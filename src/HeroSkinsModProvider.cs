/*
 * Keeps the hero's current skin and re-raises that skin's sprite changes through onSpritesChange.
 * Skins are looked up in one of three collections (unlockable, created, subscribed), keyed by
 * SkinSourceType. Set asks the skin's source collection for it. On success, it unhooks the old
 * skin, makes the new one Current, saves it unless it is super, hooks its observable sprites and
 * raises the event. On failure, it falls back to Default. At construction and on every save slot
 * change, Current is reset to Default, and the slot's saved skin is then applied if the slot is
 * not empty. Subscribe and Unsubscribe go through the mod service before updating the subscribed
 * collection.
 */
using RSG;
using System.Collections.Generic;
using UnityEngine;

public class HeroSkinsModProvider : IHeroSkinsService
{
    public SkinDataInfo Current { get; private set; }

    public event System.Action<Dictionary<string, Sprite>> onSpritesChange;

    public IPromise<SkinDataInfo[]> AllAvailable
    {
        get
        {
            // Each read builds a new promise that resolves once every collection has reported its
            // skins. The array lists skins in the order the collections answered.
            var promise = new Promise<SkinDataInfo[]>();

            var skins = new List<SkinDataInfo>();
            var requestPromises = RequestAvailableSkins(ref skins);
            RSG.Promise.All(requestPromises).Then(() =>
            {
                promise.Resolve(skins.ToArray());
            });
            return promise;
        }
    }

    public IPromise<SkinDataInfo> RandomNew => unsubscribedCollection.Random(AllAvailable);

    private static readonly HeroSkinTypes[] notSaveableSkins = new[] { HeroSkinTypes.Super, HeroSkinTypes.SuperDark };
    /// <summary>
    /// Being a static initializer, this runs when the type is first used, so IModService must
    /// already be registered in Atto.Core by then.
    /// </summary>
    private static readonly IModService modService = Atto.Core.Get<IModService>();

    private readonly Dictionary<SkinSourceType, SkinCollection> availableCollections = new Dictionary<SkinSourceType, SkinCollection>();
    private readonly UnsubscribedSkinsCollection unsubscribedCollection = new UnsubscribedSkinsCollection();

    public HeroSkinsModProvider()
    {
        Initialize();
        LoadCurrentSkin();

        // Reloads the skin whenever the active save slot changes.
        Atto.Core.Get<ISaveSlotService>().onSlotChange += LoadCurrentSkin;
    }

    public IPromise<SkinDataInfo> Find(SkinDataInfo skin)
    {
        // The dictionary indexer throws KeyNotFoundException for a source other than the three
        // added in Initialize.
        return availableCollections[skin.source][skin.ID];
    }

    public IPromise<SkinDataInfo> Find(HeroSkinTypes skin)
    {
        // The enum value becomes the ID inside the Unlockable collection; for example, a
        // HeroSkinTypes value of 2 looks up ID 2.
        return Find(new SkinDataInfo
        {
            ID = (ulong)skin,
            source = SkinSourceType.Unlockable
        });
    }

    public IPromise Set(SkinDataInfo skin)
    {
        var promise = new Promise();
        // If the skin cannot be retrieved, the default skin is applied instead; either way the
        // returned promise resolves once a skin is applied.
        availableCollections[skin.source][skin.ID].Then(OnSkinRetrieved, ex =>
        {
            // The fallback goes through a new Set call, and this chain continues without waiting
            // for that call's promise.
            Set(Default);
        }).Then(promise.Resolve);

        return promise;
    }

    public IPromise Set(HeroSkinTypes skin)
    {
        return Set(new SkinDataInfo
        {
            ID = (ulong)skin,
            source = SkinSourceType.Unlockable
        });
    }

    public void SetRandomAvailable()
    {
        AllAvailable.Then(availables =>
        {
            // The int overload of Random.Range excludes its upper bound, so with 5 skins the index
            // is 0 to 4.
            Set(availables[UnityEngine.Random.Range(0, availables.Length)]);
        });
    }

    public IPromise<SkinDataInfo> Subscribe(ulong ID)
    {
        Promise<SkinDataInfo> promise = new Promise<SkinDataInfo>();

        modService.Subscribe(ID).Then(() =>
        {
            // Once the mod service confirms, the skin held for this ID in the unsubscribed
            // collection is stored in the subscribed collection. The outer promise resolves with
            // SetAsync's result, or rejects if either step fails.
            return availableCollections[SkinSourceType.Subscribed].SetAsync(ID, unsubscribedCollection[ID]);
        }).Then((data) =>
        {
            promise.Resolve(data);
        }, promise.Reject);

        return promise;
    }

    public IPromise Unsubscribe(ulong ID)
    {
        // The returned promise does not wait for the removal; a skin missing from the subscribed
        // collection only logs a warning.
        return modService.Unsubscribe(ID).Then(() =>
        {
            availableCollections[SkinSourceType.Subscribed].Remove(ID).Then((removed) =>
            {
                if (!removed)
                    Debug.LogWarning("Skin not found to remove: " + ID);
            });
        });
    }

    /// <summary>
    /// Resolves once every collection's Refresh promise has resolved.
    /// </summary>
    public IPromise Refresh() => RSG.Promise.All(RefreshAvailableCollections());

    /// <summary>
    /// The cast works because Initialize stores an UnlockableSkinCollection under the Unlockable
    /// key.
    /// </summary>
    private SkinDataInfo Placeholder => ((UnlockableSkinCollection)availableCollections[SkinSourceType.Unlockable]).Placeholder;

    private SkinDataInfo Default => ((UnlockableSkinCollection)availableCollections[SkinSourceType.Unlockable]).Default;

    private void Initialize()
    {
        // This must run before LoadCurrentSkin, because Default reads the Unlockable collection.
        availableCollections[SkinSourceType.Unlockable] = new UnlockableSkinCollection();
        availableCollections[SkinSourceType.Created] = new CreatedSkinCollection();
        availableCollections[SkinSourceType.Subscribed] = new SubscribedSkinCollection();
    }

    private void LoadCurrentSkin()
    {
        // The previous slot's skin stops raising onSpritesChange.
        if (Current.ObservableSprites != null)
            Current.ObservableSprites.onValueChanged -= TriggerEvent;
        // Default is assigned without hooking its sprites or raising onSpritesChange; only a later
        // Set does that.
        Current = Default;
        SaveUtils.LoadCurrentSkin().Then((skin) =>
        {
            SaveUtils.saveService.IsSlotEmpty(SaveUtils.saveService.CurrentSlot).Then((empty) =>
            {
                // When the slot is empty, Current stays Default.
                if (!empty)
                {
                    Set(skin);
                }
            });
        });
    }

    private RSG.Promise[] RequestAvailableSkins(ref List<SkinDataInfo> skins)
    {
        var promises = new RSG.Promise[availableCollections.Count];
        int i = 0;
        // Lambdas cannot capture a ref parameter, so the list is copied into a local that the
        // callbacks can use.
        var list = skins;
        foreach (var collection in availableCollections.Values)
        {
            // Each iteration copies the counter, so every callback resolves its own promise and
            // not the last one.
            int index = i++;
            promises[index] = new RSG.Promise();
            collection.AllAvailableSkins.Then((availableSkins) =>
            {
                list.AddRange(availableSkins);
                promises[index].Resolve();
            });
        }
        return promises;
    }

    private void OnSkinRetrieved(SkinDataInfo skin)
    {
        // ReplaceSkin has to run first, so the old skin is unhooked while it is still Current.
        // Only after that is the new skin hooked and its sprites raised.
        ReplaceSkin(skin);
        TrySave(skin);
        SubscribeAndTrigger(skin);
    }

    private void SubscribeAndTrigger(SkinDataInfo skin)
    {
        skin.ObservableSprites.onValueChanged += TriggerEvent;
        TriggerEvent(skin.Sprites);
    }

    private void ReplaceSkin(SkinDataInfo skin)
    {
        // Unhooks the outgoing skin so its sprite changes no longer raise onSpritesChange.
        Current.ObservableSprites.onValueChanged -= TriggerEvent;
        Current = skin;
    }

    private void TrySave(SkinDataInfo skin)
    {
        // A skin whose IsSuper returns true is applied but not written to the save.
        if (!skin.IsSuper())
        {
            SaveUtils.SaveSkin(skin);
        }
    }

    /// <summary>
    /// The null-conditional call makes raising safe when nothing is subscribed.
    /// </summary>
    private void TriggerEvent(Dictionary<string, Sprite> sprites) => onSpritesChange?.Invoke(sprites);

    private void PutPlaceholder()
    {
        var placeholder = Placeholder;
        ReplaceSkin(placeholder);
        SubscribeAndTrigger(placeholder);
    }

    private RSG.IPromise[] RefreshAvailableCollections()
    {
        List<RSG.IPromise> promises = new List<RSG.IPromise>();
        foreach (var collection in availableCollections.Values)
        {
            // Gathers every collection's Refresh promise so Refresh can wait on all of them.
            promises.Add(collection.Refresh());
        } 
        return promises.ToArray();
    }
}
