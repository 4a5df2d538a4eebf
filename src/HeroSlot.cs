/*
 * A selectable UI slot that shows one skin's standing sprite and raises onClick with its data on
 * pointer down. When a slot is reused for another skin, LoadInfo moves the sprite-change
 * subscription from the old data to the new. The preview therefore follows later sprite updates of
 * the current skin only.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class HeroSlot : Selectable
{
    public Image characterPreviewImage = default;

    public event Action<SkinDataInfo> onClick;

    public SkinDataInfo Data { get; private set; }

    public bool Visible
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    public void LoadInfo(SkinDataInfo data)
    {
        characterPreviewImage.sprite = data.Sprites["Lonk_Stand"];
        // Detaching from the previous data stops its sprite changes from overwriting the new
        // preview.
        if (Data.data != null)
            Data.ObservableSprites.onValueChanged -= onSpritesChange;
        data.ObservableSprites.onValueChanged += onSpritesChange;
        gameObject.name = data.Name;
        // Data is assigned last, so the check above still sees the previous skin.
        Data = data;
    }

    void onSpritesChange(Dictionary<string, Sprite> sprites)
    {
        characterPreviewImage.sprite = sprites["Lonk_Stand"];
    }

    public static HeroSlot InstantiateSlot(HeroSlot prefab, Transform parent)
    {
        return Instantiate(prefab, parent);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        // Data is raised even when it has never been loaded.
        onClick?.Invoke(Data);
    }
}
