/*
 * Packs textures into one existing Texture2D atlas row by row, left to right, and records each
 * sprite's rectangle by id so its pixels can be read back. AddSprite writes pixels at once, but
 * they reach the GPU only after Apply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SpriteSheet
{
    private const int DEFAULT_WIDTH = 2048;
    private const int DEFAULT_HEIGHT = 2048;

    public Texture2D Atlas => atlas;


    private Texture2D atlas;

    /// <summary>
    /// Ids must be unique: Dictionary.Add throws on a duplicate after that sprite's pixels are
    /// already written.
    /// </summary>
    private Dictionary<string,RectInt> spriteRegions = new();

    private int x;
    private int y;
    /// <summary>
    /// Top of the tallest sprite in the current row, which is where the next row starts.
    /// </summary>
    private int yMax;

    public SpriteSheet(Texture texture)
    {
        atlas = (Texture2D)texture;
    }

    /// <summary>
    /// For example, on a 2048-wide atlas, sprites 1000, 1000 and 100 wide land at x 0 and 1000. The
    /// third wraps to x 0 on a new row because 2000 + 100 exceeds 2048.
    /// </summary>
    public RectInt AddSprite(string id, Texture2D texture)
    {
        int textureWidth = texture.width;
        int textureHeight = texture.height;
        
        CheckCoordinates(textureWidth, textureHeight);

        atlas.SetPixels(x, y, textureWidth, textureHeight, texture.GetPixels());

        RectInt region = new RectInt(x, y, textureWidth, textureHeight);
        spriteRegions.Add(id, region);
        
        x += textureWidth;
        
        return region;
    }

    public Color[] GetPixels(string id)
    {
        if(!spriteRegions.ContainsKey(id)) throw new SpriteSheetIDNotFoundException(id + " ID not found");
        
        RectInt region = spriteRegions[id];
        
        Color[] spriteColors = atlas.GetPixels();
        return atlas.GetPixels(region.x, region.y, region.width, region.height);
    }

    private void CheckCoordinates(int width, int height)
    {
        // check if it fits the width
        if (atlas.width < x + width)
        {
            x = 0;
            y = yMax;
        }

        // check if it fits the height
        if (atlas.height < y + height)
        {
            // The atlas never grows, so a sprite that does not fit in the remaining height throws.
            throw new NotImplementedException("texture full, implement redimensionable texture");
        }


        // normally shouldn't happen, because the textures fits vertically
        if (yMax < y + height)
        {
            yMax = y + height;
        }
    }

    public void Apply()
    {
        atlas.Apply();
    }
}

public class SpriteSheetIDNotFoundException : Exception
{
    public SpriteSheetIDNotFoundException()
    {
    }

    public SpriteSheetIDNotFoundException(string message)
        : base(message)
    {
    }

    public SpriteSheetIDNotFoundException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    protected SpriteSheetIDNotFoundException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}
