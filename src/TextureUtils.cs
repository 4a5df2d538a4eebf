using System;
using System.IO;
using RSG;
using UnityEngine;

/// <summary>
/// Loads textures from files and makes plain ones.
/// </summary>
public static class TextureUtils
{
    /// <summary>
    /// Decodes the image at a "file://" url (or a plain path); rejects when it cannot be read.
    /// </summary>
    public static IPromise<Texture2D> LoadTexture(string url, bool mipmaps)
    {
        var promise = new Promise<Texture2D>();
        string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
        var texture = new Texture2D(2, 2, TextureFormat.RGBA32, mipmaps);
        if (File.Exists(path) && texture.LoadImage(File.ReadAllBytes(path)))
            promise.Resolve(texture);
        else
            promise.Reject(new Exception("Cannot load texture " + url));
        return promise;
    }

    public static Texture2D CreateColorTexture(int width, int height, Color color)
    {
        var texture = new Texture2D(width, height);
        var pixels = new Color[width * height];
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = color;
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }
}
