/*
 * Shows one character mod as a preview sprite, or an add image when empty, and sends clicks to the
 * uploader to edit that mod or start a new one. Each assigned item is requested through
 * SteamUGCUtils and its preview texture is observed, so a preview that arrives later redraws the
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCSlot : MonoBehaviour
{
    public Button   slotButton;
    public Image    previewImage;
    public Image    addImage;

    CharacterModItem    currentModItem;
    Sprite              currentSprite;

    void    Awake()
    {
        DisplayItem( null );
    }

    public void DisplayItem( CharacterModItem currentModItem )
    {
        // Unsubscribing from the old item first stops its preview updates from redrawing this slot
        // after it shows another item.
        if( this.currentModItem != null )
        {
            this.currentModItem.previewTex.onValueChanged -= OnPreviewChanged;
        }
        this.currentModItem = currentModItem;

        if( this.currentModItem != null )
        {
            SteamUGCUtils.DownloadItem( currentModItem );
            currentModItem.previewTex.onValueChanged += OnPreviewChanged;
        }

        Refresh();
    }

    public void Refresh()
    {
        previewImage.gameObject.SetActive (currentModItem != null );
        addImage.gameObject.SetActive( currentModItem == null );

        if( currentModItem != null )
        {
            // The previous sprite is destroyed before a new one is made, so repeated refreshes
            // don't pile up sprite objects.
            if( currentSprite != null )
            {
                Destroy( currentSprite );  
            }
            if( currentModItem.previewTex.Value != null )
            {
                Rect spriteRect = new Rect( 0, 0, currentModItem.previewTex.Value.width, currentModItem.previewTex.Value.height);
                // The sprite covers the whole texture with a centered pivot.
                currentSprite = Sprite.Create( currentModItem.previewTex.Value, spriteRect, Vector2.one * 0.5f );
            }
            previewImage.sprite = currentSprite;
        }
    }

    public void OnClick()
    {
        // An empty slot starts a new item, while a filled one loads its mod into the uploader.
        if( currentModItem == null )
        {
            CreateUGCItem();
        }
        else
        {
            LoadUGCItem();
        }
    }

    public void CreateUGCItem()
    {
        Debug.Log( "Item created" );
        SteamWorkshopUploader.instance.CreateNewItem();
    }

    public void LoadUGCItem()
    {
        Debug.Log( "Item loaded " + currentModItem.title );
        SteamWorkshopUploader.instance.LoadItem( currentModItem );
    }

    private void OnPreviewChanged( Texture2D tex )
    {
        Refresh();
    }

    /// <summary>
    /// Unsubscribing here stops the item from calling back into a destroyed slot.
    /// </summary>
    void    OnDestroy()
    {
        if( currentModItem != null )
        {
            currentModItem.previewTex.onValueChanged -= OnPreviewChanged;
        }
    }
}
