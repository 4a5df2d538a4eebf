/*
 * On Awake, replaces the renderer's sprite with the altered sprite if the chosen ending is already
 * unlocked.
 */
using UnityEngine;
using Atto;
public class AlterSpriteWithBomb : MonoBehaviour {
    public SpriteRenderer spriteRenderer;
    public EndingTypes endingToAlter;
    public Sprite alteredSprite;

    private void Awake() {
        if ( Atto.Core.Get<IProgressionService>().IsEndingUnlocked(endingToAlter) ) {
            spriteRenderer.sprite = alteredSprite;
        }
    }
}
