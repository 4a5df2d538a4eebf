/*
 * Slices hero textures into named sprites that match a model sheet. The static constructor loads
 * every sprite under MODEL_PATH and stores each one by name together with its rect.
 * CreateSpriteSheet then cuts any texture using those rects, names and pixels-per-unit. Each
 * sprite is centred horizontally, and its vertical pivot is measured from the texture's Lonk_Stand
 * area.
 */
using System.Collections.Generic;
using UnityEngine;

public static class HeroSpriteSheetUtils
{

	private const string MODEL_PATH = "Skins/Hero/Model";
	private static readonly float DEFAULT_VERTICAL_PIVOT = 1f/3f;
	private static readonly  float HORIZONTAL_PIVOT = 0.5f;
    private const float SIZE = 12f;
    public static readonly Dictionary<string, Sprite> PlaceholderSpriteSheet;
    private static readonly Dictionary<string, Rect> spriteSheetRectDictionary;
    private static float pixelsPerUnit;


    static HeroSpriteSheetUtils()
    {
        PlaceholderSpriteSheet = new Dictionary<string, Sprite>();
        spriteSheetRectDictionary = new Dictionary<string, Rect>();
        CreateSpriteData();
    }

    public static Dictionary<string, Sprite> CreateSpriteSheet(Texture2D texture)
    {
        var spriteSheet = new Dictionary<string, Sprite>();
        var pivot = CalculatePivot(texture);
        foreach (KeyValuePair<string, Rect> keyRectPair in spriteSheetRectDictionary)
        {
            var sprite = Sprite.Create(texture, keyRectPair.Value, pivot, pixelsPerUnit);
            sprite.name = keyRectPair.Key;
            spriteSheet[keyRectPair.Key] = sprite;
        }
        return spriteSheet;
    }

    private static Vector2 CalculatePivot(Texture2D texture)
    {
        var pivot = new Vector2();
        pivot.x = HORIZONTAL_PIVOT;
        pivot.y = CalculateVerticalPivot(texture);
        return pivot;
    }

    private static float CalculateVerticalPivot(Texture2D texture)
    {
		var standRect = spriteSheetRectDictionary["Lonk_Stand"];
		// GetPixels needs a readable texture and returns rows bottom-up, so the loop finds the
		// lowest row that holds a non-transparent pixel.
		var colorArray = texture.GetPixels((int)standRect.x, (int)standRect.y, (int)standRect.width, (int)standRect.height);
		
		// The counter starts at 4 and grows before each row is checked. An opaque pixel in the
		// bottom row gives 5 / 12 ≈ 0.417, and one in the second row gives 6 / 12 = 0.5. If no row
		// has one, 1 is returned.
		float placeholderHeight = 4;

        for (int j = 0; j < colorArray.Length; j+= (int)standRect.width)
		{	
			placeholderHeight++;
			for (int i = j; i < standRect.width+j; i++)
			{
                if (colorArray[i].a != 0)
                {
                    return placeholderHeight / SIZE;
                }
			}			
		}

        return Mathf.Min(placeholderHeight, 1);
    }

	private static void CreateSpriteData()
	{
		var loadedSprites = Resources.LoadAll<Sprite>(MODEL_PATH);
		foreach(Sprite sprite in loadedSprites)
		{
			PlaceholderSpriteSheet[sprite.name] = sprite;
            spriteSheetRectDictionary[sprite.name] = sprite.rect;
		}
		// This is read from the first loaded sprite, so MODEL_PATH must hold at least one sprite.
		pixelsPerUnit = loadedSprites[0].pixelsPerUnit;
	}
}
