/*
 * Edits and publishes one character mod: the player picks a 72x72 PNG spritesheet, types a title
 * and description, and uploads the result through the mod service. The picked file is watched on
 * disk, and a change sets a flag that Update turns into a reload on the next frame. Every frame,
 * Update copies the input fields into currentItem and sets button states and labels from
 * IsValidMod and the waiting flag. Uploading writes the sheet and a scaled preview into a fresh
 * temp folder, then locks the editing UI until the service answers. Slots call CreateNewItem or
 * LoadItem through the static instance to swap the edited item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a frame index with a display duration, defaulting to frame 0 for 0.15.
/// </summary>
[Serializable]
public class AnimationPreviewFrame
{
    public int      frame    = 0;
    public float    duration = 0.15f;
}

public class SteamWorkshopUploader : MonoBehaviour
{
    [Title("UI References")]
    public RawImage     sheetPreview;
    public InputField   titleInput;
    public InputField   descriptionInput;
    public Button       openButton;
    public Button       uploadButton;
    public Text         uploadButtonText;
    public CanvasGroup  lowerPanelGroup;
    public Texture2D    defaultCharacterSheet;
    
    [Space]
    public CharacterModItem currentItem = new CharacterModItem();

    /// <summary>
    /// True from the start of an upload until the mod service's callback runs; Update disables
    /// editing and uploading while it is set.
    /// </summary>
    bool    m_waitingForSteamResponse;
    string  m_lastFileExplorerPath;

    /// <summary>
    /// Watches the last accepted spritesheet file and is rebuilt whenever a file in another folder
    /// or with another name is loaded.
    /// </summary>
    System.IO.FileSystemWatcher m_fileSystemWatcher;
    string      m_lastPath;
    /// <summary>
    /// Set from the watcher's Changed event, which runs off Unity's main thread, and consumed by
    /// Update so the reload happens where Unity APIs may be called.
    /// </summary>
    bool        m_refreshFlag;
    
    /// <summary>
    /// Both text fields need at least three characters and a spritesheet must be loaded; a title of
    /// "Bo" keeps the mod invalid.
    /// </summary>
    public bool IsValidMod
    {
        get
        {
            return  !string.IsNullOrEmpty(titleInput.text)       &&
                    titleInput.text.Length  >= 3                &&
                    !string.IsNullOrEmpty(descriptionInput.text)    &&
                    descriptionInput.text.Length >= 3 &&
                    currentItem.spritesheetTex.Value  != null
                    ;
        }
    }
   
    /// <summary>
    /// Set in Awake so UGCSlot can reach the uploader; if several exist, the last one to wake is
    /// kept.
    /// </summary>
    public static SteamWorkshopUploader instance;

    void Awake()
    {
        instance = this;
        // Set here, as Unity allows no path call in a field initializer.
        m_lastFileExplorerPath = Application.streamingAssetsPath;
        
        openButton.onClick.AddListener( () =>
        {
            LoadSpritesheet();
        });

        uploadButton.onClick.AddListener( () =>
        {
            BeginUploadToSteam();
        });
    }

    void Update()
    {
        if( m_refreshFlag )
        {
            RefreshSpritesheet();
            m_refreshFlag = false;
        }

        // The fields are copied every frame, so currentItem follows the typed text.
        currentItem.title       = titleInput.text;
        currentItem.description = descriptionInput.text;

        // A null sheet leaves whatever DisplayContentInfo last showed, such as the clear
        // placeholder from CreateNewItem.
        if (currentItem.spritesheetTex.Value != null)
        {
            sheetPreview.texture = currentItem.spritesheetTex.Value;
        }
        
        uploadButton.interactable       = IsValidMod && !m_waitingForSteamResponse;
        // When the button is enabled, the label depends on whether the item already has a Steam
        // file id. When it is disabled, the label shows either the waiting notice or the prompt to
        // fill the required fields.
        uploadButtonText.text           = uploadButton.interactable ? currentItem.fileId == Steamworks.PublishedFileId_t.Invalid ? "Upload character" : "Update character" :  m_waitingForSteamResponse ? "Waiting for Steam" : "Fill the <color=#FBF236>*</color> fields";
        titleInput.interactable         = !m_waitingForSteamResponse;
        descriptionInput.interactable   = !m_waitingForSteamResponse;
        openButton.interactable         = !m_waitingForSteamResponse;
        lowerPanelGroup.interactable    = !m_waitingForSteamResponse;
    }

    void    LoadSpritesheet()
    {
        string path = Crosstales.FB.FileBrowser.OpenSingleFile( "Select spritesheet", m_lastFileExplorerPath, new Crosstales.FB.ExtensionFilter( "PNG Files", "png" ));

        // An empty path means the dialog was cancelled; otherwise the folder is kept so the next
        // dialog opens there.
        if( path.Length > 0 )
        {
            m_lastFileExplorerPath = Path.GetDirectoryName( path );
            LoadSpritesheet( path );
        }
        else
        {
            Debug.LogWarning( "User cancelled operation!" );
        }
    }

    void    LoadSpritesheet( string path )
    {
        if( !File.Exists( path ) )
        {
            Debug.LogWarning( "File doesn't exist: "+path );
            return;
        }

        // Stored before loading so RefreshSpritesheet can reload the same file after the watcher
        // fires.
        m_lastPath = path;
         
        // Loads asynchronously; only a 72x72 texture replaces the item's sheet, and anything else
        // is logged and leaves the current sheet in place.
        TextureUtils.LoadTexture( "file://" + path, false ).Done(( tex ) =>
        {
            if( IsValidSpritesheetTexture( tex ))
            {
                try
                {
                    // A watcher is rebuilt when the folder or the file changes, so it always
                    // watches the file last picked.
                    if( m_fileSystemWatcher == null	|| 
                        !m_fileSystemWatcher.Path.Equals( Path.GetDirectoryName( path )) ||
                        !m_fileSystemWatcher.Filter.Equals( Path.GetFileName( path )))
                    {
                        if( m_fileSystemWatcher != null )
                        {
                            m_fileSystemWatcher.Dispose();
                        }

                        Debug.Log( "Hook watcher to "+path );

                        m_fileSystemWatcher                     = new System.IO.FileSystemWatcher();
                        m_fileSystemWatcher.Path                = Path.GetDirectoryName( path );
                        m_fileSystemWatcher.Filter              = Path.GetFileName( path );
                        m_fileSystemWatcher.NotifyFilter        = System.IO.NotifyFilters.LastWrite;

                        m_fileSystemWatcher.Changed += (sender, args ) => 
                        {
                            Debug.Log( "Detected changes in "+path+"!" );
                            m_refreshFlag = true;
                        };

                        m_fileSystemWatcher.EnableRaisingEvents = true;
                    }
                }
                catch( Exception e )
                {
                    // A watcher failure is only logged; the texture is still assigned below.
                    Debug.LogWarning( e );
                }

                currentItem.spritesheetTex.Value = tex;
            }
            else
            {
                Debug.LogWarning( "Invalid texture!" + ( tex != null ? tex.width + " - " + tex.height : "" ) );
            }
        });
    }

    void RefreshSpritesheet()
    {
        Debug.Log( "Refreshing " + m_lastPath );
        LoadSpritesheet( m_lastPath );
    }

    public void CreateNewItem()
    {
        currentItem = new CharacterModItem();
        // The placeholder is a fully transparent texture sized like the default sheet.
        DisplayContentInfo( "", "", TextureUtils.CreateColorTexture(  defaultCharacterSheet.width,  defaultCharacterSheet.height, Color.clear ) );
    }

    public void LoadItem( CharacterModItem itemToLoad )
    {
        currentItem = itemToLoad;
        DisplayContentInfo( itemToLoad.title, itemToLoad.description, itemToLoad.spritesheetTex.Value );
    }

    /// <summary>
    /// Sets the widgets directly; Update then copies the text fields back into currentItem on the
    /// next frame.
    /// </summary>
    void    DisplayContentInfo( string title, string description, Texture2D texture )
    {
        titleInput.text         = title;
        descriptionInput.text   = description;
        sheetPreview.texture    = texture;
    }

    /// <summary>
    /// Writes character.png and thumbnail.png into a new temp folder, points currentItem at that
    /// folder and the thumbnail, tags it as a Character and hands it to the mod service.
    /// </summary>
    void    BeginUploadToSteam()
    {
        // Create a temp folder
        string  tempFolderPath = CreateTempFolder();
        string  contentFolderPath = tempFolderPath;

        string  spritesheetPath = Path.Combine(tempFolderPath, "character.png");
        string  previewPath     = Path.Combine(tempFolderPath, "thumbnail.png");

        // Create the preview image
        Debug.Log( "Creating preview...");
        // A 10x upscale turns one 12x12 sprite into a 120x120 thumbnail.
        currentItem.previewTex.Value = GetSpriteFromSpritesheet(currentItem.spritesheetTex.Value, upscaling: 10 );

        var     bytes = currentItem.spritesheetTex.Value.EncodeToPNG();
        var     previewBytes = currentItem.previewTex.Value.EncodeToPNG();

        File.WriteAllBytes( spritesheetPath, bytes );
        File.WriteAllBytes( previewPath, previewBytes );

        Debug.Log( "Saved spritesheet in "+spritesheetPath );
        Debug.Log( "Saved preview in "+previewPath );

        currentItem.contentFolderPath       = contentFolderPath;
        currentItem.previewImagePath        = previewPath;
        currentItem.tags                    = new List<string>{ "Character"};
        
        // Set before the call so the UI locks on the next Update; the callback ignores the result
        // and only clears the flag.
        m_waitingForSteamResponse = true;
        Atto.Core.Get<IModService>()
            .UploadMod(currentItem)
            .Done(
                ( result ) =>
                {
                    m_waitingForSteamResponse = false;
                }
            );
    }

    /// <summary>
    /// GetTempFileName creates an empty file with a unique name; deleting it and creating a
    /// directory at that path yields a unique empty folder.
    /// </summary>
    string CreateTempFolder()
    {
        var tempFolder = Path.GetTempFileName();
        File.Delete(tempFolder);
        Directory.CreateDirectory(tempFolder);
        return tempFolder;
    }

    private bool IsValidSpritesheetTexture( Texture2D tex )
    {
        if( tex == null )
        {
            return false;
        }   

        // The sheet must be exactly 72x72, which GetSpriteFromSpritesheet reads as a 6x6 grid of
        // 12-pixel slots.
        if( tex.width != 72 || tex.height != 72 )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Copies the 12x12 block in the leftmost column at slot row 5, spreading each pixel over an
    /// upscaling-by-upscaling square. Unity counts rows from the bottom, so rows 60 to 71 are read.
    /// With upscaling 10, source pixel (3, 62) fills target x 30 to 39 and y 20 to 29.
    /// </summary>
    Texture2D   GetSpriteFromSpritesheet( Texture2D spritesheet, int upscaling = 1 )
    {
        Debug.Log( "Creating preview...");

        int         slotSize                = 12;
        int         width                   = slotSize * upscaling;
        int         height                  = slotSize * upscaling;

        Texture2D   newTexture              = new Texture2D( width, height );

        int         walkingAnimationSlot    = 5;
        int         firstRow                = slotSize * walkingAnimationSlot;

        // Preview image
        for ( int i = 0; i < slotSize; i++)
        {
            for (int j = firstRow; j < firstRow + slotSize; j++)
            {
                var col = spritesheet.GetPixel(i, j);

                for (int u = 0; u < upscaling; u++)
                {
                    for (int v = 0; v < upscaling; v++)
                    {
                        newTexture.SetPixel(upscaling * i + u, upscaling * (j - firstRow) + v, col);
                    }
                }
            }
        }

        // Apply uploads the SetPixel changes to the GPU; without it they are not shown.
        newTexture.Apply();

        return newTexture;
    }
}
