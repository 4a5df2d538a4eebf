/*
 * Holds a skin's name, owner, mod item and observable sprite map in SkinData, and SkinDataInfo
 * pairs that data with a source type. SkinDataInfo's accessors read through to the data with
 * null-conditional access, and EqualKeys compares only source and ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinData {
    public ulong ID;
    public string name;
    public string owner;
    public readonly Observable<Dictionary<string, Sprite>> sprites = new Observable<Dictionary<string, Sprite>>();
    public CharacterModItem item;
}

public struct SkinDataInfo {
    public SkinDataInfo(SkinSourceType sourceType, SkinData data) {
        this.data = data;
        // ID is copied here, so a later change to data.ID is not seen by ID, HeroSkinTypesID or
        // EqualKeys.
        ID = data.ID;
        source = sourceType;
    }

    public SkinData data { get; private set; }
    public CharacterModItem Item => data?.item;
    public SkinSourceType source;
    public ulong ID;
    public HeroSkinTypes HeroSkinTypesID => (HeroSkinTypes) ID;
    public string Name => data?.name;
    public string Owner => data?.owner;
    public Observable<Dictionary<string, Sprite>> ObservableSprites => data?.sprites;
    /// <summary>
    /// Yields null when data is null, as in a default-constructed struct.
    /// </summary>
    public Dictionary<string, Sprite> Sprites => data?.sprites.Value;

    public bool EqualKeys(SkinDataInfo info) {
        return source == info.source && ID == info.ID;
    }

    public bool IsSuper() {
        return HeroSkinTypesID == HeroSkinTypes.Super || HeroSkinTypesID == HeroSkinTypes.SuperDark;
    }
}
