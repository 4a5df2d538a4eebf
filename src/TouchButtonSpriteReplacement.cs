/*
 * Swaps this renderer's sprite to the down sprite on the touch button's Pressed hook, and back to
 * the up sprite on Released.
 */
using UnityEngine;
using PlatformerPro;

[RequireComponent(typeof(SpriteRenderer))]
public class TouchButtonSpriteReplacement : TouchButton {
    [Header("Button sprites")]
    [SerializeField]
    private Sprite down;
    [SerializeField]
    private Sprite up;

    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        // The renderer is cached here because Pressed and Released use it on every state change.
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    protected override void Released()
    {
        ReplaceSprite(up);
    }

    protected override void Pressed()
    {
        ReplaceSprite(down);
    }

    private void ReplaceSprite(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }

}
