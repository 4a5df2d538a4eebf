/*
 * Shows a hand cursor and reveals an optional hint object while the pointer is over this UI
 * element. When the pointer leaves, it restores the default cursor and hides the hint, which also
 * starts hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OpenSheetHint : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Texture2D    handCursor;
    public GameObject   hintText;

    void Start()
    {
        if( hintText != null )
        {
            hintText.SetActive( false );
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Cursor.SetCursor( handCursor, new Vector2( 9, 0 ), CursorMode.Auto );

        if( hintText != null )
        {
            hintText.SetActive( true );
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Passing null restores the system default cursor.
        Cursor.SetCursor( null, new Vector2(0,0), CursorMode.Auto );
        
        if( hintText != null )
        {
            hintText.SetActive( false );
        }
    }
}
