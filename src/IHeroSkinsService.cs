/*
 * Hero skin contract: it exposes the current skin, resolves available, random and looked-up skins
 * as RSG promises, sets skins by type or by data, subscribes by numeric id, and raises an event
 * carrying a sprite dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using RSG;


public interface IHeroSkinsService
{
    event System.Action<Dictionary<string, Sprite>> onSpritesChange;
    SkinDataInfo Current { get; }
    IPromise<SkinDataInfo[]> AllAvailable { get; }
    IPromise<SkinDataInfo> RandomNew { get; }
    IPromise<SkinDataInfo> Find(SkinDataInfo skin);
    IPromise<SkinDataInfo> Find(HeroSkinTypes skin);
    IPromise Set(HeroSkinTypes skin);
    IPromise Set(SkinDataInfo skin);
    IPromise<SkinDataInfo> Subscribe(ulong skin);
    IPromise Unsubscribe(ulong skin);
    IPromise Refresh();
    void SetRandomAvailable();
}
