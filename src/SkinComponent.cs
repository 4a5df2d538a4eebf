/*
 * Keeps sprite renderers and UI images dressed in the current hero skin. Every LateUpdate, each
 * shown sprite is replaced by the entry with the same sprite name in the skin dictionary. The
 * dictionary comes from the skins service at Start and is replaced whenever the service raises
 * onSpritesChange. SelectPreviousSkin and SelectNextSkin step through availableSkins with
 * wraparound and pass the chosen skin to the service.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class SkinComponent : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every SkinComponent; each Start assigns it again.
    /// </summary>
    private static IHeroSkinsService skinService;
    private IProgressionService progression;
    
    public SkinnableTypes skinnableType;
    public SkinDataInfo[] availableSkins = new SkinDataInfo[0];
    [OnValueChanged("LoadDebugSkin", false)]
    [EnumToggleButtons]
    public HeroSkinTypes debugSkinType;
    public SpriteRenderer[] skinnedSpriteRenderers;
    public Image[] skinnedImages;

    /// <summary>
    /// Keyed by sprite name. A renderer currently showing a sprite named "Idle_0" gets the current
    /// skin's sprite stored under "Idle_0".
    /// </summary>
    [ShowInInspector, ReadOnly] private Dictionary<string, Sprite> heroSkinDicctionary;

    public int currentSkinIndex = 0;

    void Start()
    {
        progression = Atto.Core.Get<IProgressionService>();
        skinService = Atto.Core.Get<IHeroSkinsService>();

        // The list is filled when the service resolves, so it may still be empty when SetSkinIndex
        // runs below; the index is set again once the list arrives.
        skinService.AllAvailable.Then(skins => { availableSkins = skins; SetSkinIndex(); });

        heroSkinDicctionary = skinService.Current.Sprites;
        skinService.onSpritesChange += OnHeroSpritesChange;
        
        SetSkinIndex();
    }

    /// <summary>
    /// Finds where the service's current skin ID sits in availableSkins, so the previous and next
    /// buttons step from the skin actually worn. If the ID is not found, the index falls back to 0,
    /// and SelectNextSkin then goes to index 1.
    /// </summary>
    void SetSkinIndex()
    {
        ulong currentSkin = skinService.Current.ID;
        int index = Array.FindIndex(availableSkins, skin => skin.ID == currentSkin);
        if (index < 0)
        {
            currentSkinIndex = 0;
        }
        else
        {
            currentSkinIndex = index;
        }
    }

    /// <summary>
    /// Only the Hero type has sprites; every other skinnable type gets null.
    /// </summary>
    private Dictionary<string, Sprite> SelectSprites()
    {
        switch (skinnableType)
        {
            case SkinnableTypes.Hero:
                return skinService.Current.Sprites;
        }
        return null;
    }

    public void SelectPreviousSkin()
    {
        // Repeat wraps the index: from 0 it goes to Length-1. While the list is still empty there
        // is no skin to go to.
        if (availableSkins.Length == 0)
            return;
        // With 3 skins and the index at 0, Repeat(-1, 3) gives 2, the last skin.
        currentSkinIndex = (int)Mathf.Repeat(currentSkinIndex - 1, availableSkins.Length);
        skinService.Set(availableSkins[currentSkinIndex]);
    }

    public void SelectNextSkin()
    {
        if (availableSkins.Length == 0)
            return;
        // With 3 skins and the index at 2, Repeat(3, 3) gives 0, the first skin.
        currentSkinIndex = (int)Mathf.Repeat(currentSkinIndex + 1, availableSkins.Length);
        skinService.Set(availableSkins[currentSkinIndex]);
    }

    /// <summary>
    /// Odin's OnValueChanged calls this when debugSkinType is changed in the inspector.
    /// </summary>
    void LoadDebugSkin()
    {
        skinService.Set(debugSkinType);
    }

    void OnHeroSpritesChange(Dictionary<string, Sprite> data)
    {
        heroSkinDicctionary = data;
    }

    /// <summary>
    /// Runs in LateUpdate, after Unity's animation step, so a sprite set by an animator this frame
    /// is swapped before rendering.
    /// </summary>
    void LateUpdate()
    {
        if (heroSkinDicctionary != null)
        {
            if (skinnedSpriteRenderers != null && skinnedSpriteRenderers.Length > 0)
            {
                foreach (SpriteRenderer spriteRenderer in skinnedSpriteRenderers)
                {
                    if (spriteRenderer != null && spriteRenderer.sprite != null)
                    {
                        string currentSpriteName = spriteRenderer.sprite.name;

                        // A name missing from the skin logs a warning on every frame that the
                        // sprite is shown.
                        if (heroSkinDicctionary.ContainsKey(currentSpriteName))
                        {
                            spriteRenderer.sprite = heroSkinDicctionary[currentSpriteName];
                        }
                        else
                        {
                            Debug.LogWarning($"Sprite {currentSpriteName} was not found in character skin", spriteRenderer);
                        }
                    }
                }
            }

            // The same name lookup, applied to UI images.
            if (skinnedImages != null && skinnedImages.Length > 0)
            {
                foreach (Image imageRenderer in skinnedImages)
                {
                    if (imageRenderer != null && imageRenderer.sprite != null)
                    {
                        string currentSpriteName = imageRenderer.sprite.name;

                        if (heroSkinDicctionary.ContainsKey(currentSpriteName))
                        {
                            imageRenderer.sprite = heroSkinDicctionary[currentSpriteName];
                        }
                        else
                        {
                            Debug.LogWarning($"Sprite {currentSpriteName} was not found in character skin", imageRenderer);
                        }
                    }
                }
            }
        }
    }
}
