/*
 * Maps TextMeshPro font asset names to the assets set in the inspector, so fonts named by
 * localization data can be looked up through the static instance set in Awake.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;

public class FontReferences : MonoBehaviour
{
    [SerializeField]
    TMP_FontAsset[] fontAssets;

    Dictionary<string, TMP_FontAsset> fontDictionary;
    public static FontReferences instance;
    bool initialized;

    void Awake()
    {
        instance = this;
    }

    void Initialize()
    {
        fontDictionary = new Dictionary<string, TMP_FontAsset>();
        foreach(var font in fontAssets)
        {            
            // Dictionary.Add throws on a repeated name, so each font asset needs a distinct name.
            fontDictionary.Add(font.name, font);
        }
    }

    public static TMP_FontAsset GetTMPFontByName(string fontName)
    {
        if(!instance.initialized)
        {
            instance.Initialize();
        }

        // Strips the LocalizedFonts/ folder prefix, so LocalizedFonts/Body and Body both look up
        // the asset named Body.
        fontName = fontName.Replace("LocalizedFonts/", "");
        if(instance.fontDictionary.ContainsKey(fontName))
        {
            return instance.fontDictionary[fontName];
        }

        // On a miss, logs every known name separated by semicolons and returns null.
        string availableFonts = "";
        foreach(var pair in instance.fontDictionary)
        {
            availableFonts += pair.Key + ";";
        }

        Debug.LogError("Font " + fontName + " has not been referenced in the controllers. Available fonts: " + availableFonts);
        return null;        
    }
}
