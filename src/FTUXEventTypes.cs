using UnityEngine;

/// <summary>
/// Ordered list of FTUX events 
/// </summary>
public enum FTUXEventTypes
{
    /// <summary>
    /// Values are implicit, so inserting a member shifts the number of every member after it.
    /// </summary>
    Undefined,
    StartGame,
    LoadGame,
    LoadingScreenLoaded,
    GameplayLoaded,
    LeaveBed,
    EnterThroneRoom,
    PickupItem,
    UseItem, 
    EndingReached,
    GalleryLoaded,
    PressPlayInGallery
}
