using Sirenix.Serialization;
using System;


/// <summary>
/// This is a struct, so assignment copies the fields, but tags and the textures still reference the
/// same objects.
/// </summary>
[Serializable]
public struct SteamWorkshopItem
{
    public Steamworks.PublishedFileId_t fileId;
    public string title;
    public string description;
    public string contentFolderPath;
    public string previewImagePath;
    public System.Collections.Generic.List<string> tags;
    public Steamworks.SteamUGCDetails_t ugcDetails;
    [UnityEngine.Space]
    public UnityEngine.Texture2D spritesheetTex;
    public UnityEngine.Texture2D previewTex;
}
