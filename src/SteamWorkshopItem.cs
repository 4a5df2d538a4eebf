using Sirenix.Serialization;
using System;
using System.IO;


/// <summary>
/// A character mod on the workshop. This is a class, so every holder shares one item; the textures
/// are observed, so views follow them as they load.
/// </summary>
[Serializable]
public class CharacterModItem
{
    public Steamworks.PublishedFileId_t fileId = Steamworks.PublishedFileId_t.Invalid;
    public string title;
    public string description;
    public string contentFolderPath;
    public string previewImagePath;
    public string owner;
    public ulong ownerID;
    public System.Collections.Generic.List<string> tags = new System.Collections.Generic.List<string>();
    public Steamworks.SteamUGCDetails_t ugcDetails;
    [UnityEngine.Space]
    public Observable<UnityEngine.Texture2D> spritesheetTex = new Observable<UnityEngine.Texture2D>();
    public Observable<UnityEngine.Texture2D> previewTex = new Observable<UnityEngine.Texture2D>();

    /// <summary>
    /// Loads the spritesheet and preview that the uploader writes into the content folder
    /// (character.png and thumbnail.png); a file that is not there leaves its texture as it was.
    /// </summary>
    public void RetrieveTextures()
    {
        LoadTexture("character.png", spritesheetTex);
        LoadTexture("thumbnail.png", previewTex);
    }

    private void LoadTexture(string fileName, Observable<UnityEngine.Texture2D> target)
    {
        if (string.IsNullOrEmpty(contentFolderPath))
            return;

        string path = Path.Combine(contentFolderPath, fileName);
        if (!File.Exists(path))
            return;

        var texture = new UnityEngine.Texture2D(2, 2);
        if (texture.LoadImage(File.ReadAllBytes(path)))
            target.Value = texture;
    }
}
