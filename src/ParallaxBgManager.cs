/*
 * Keeps five background sprite layers whose sprites can be swapped as a set and put back later.
 * Start records each renderer's sprite, SetSprites overwrites all five in layer order, and
 * RestoreSprites writes the recorded ones back. RestoreSprites returns the originals only if Start
 * ran before any swap.
 */
using UnityEngine;

public class ParallaxBgManager : MonoBehaviour
{
    public SpriteRenderer mountains_0;
    public SpriteRenderer mountains_1;
    public SpriteRenderer mountains_2;
    public SpriteRenderer mountains_3;
    public SpriteRenderer mountains_4;

    /// <summary>
    /// Snapshot taken in Start; RestoreSprites writes these back.
    /// </summary>
    private Sprite initialSprite_0;
    private Sprite initialSprite_1;
    private Sprite initialSprite_2;
    private Sprite initialSprite_3;
    private Sprite initialSprite_4;

    private void Start()
    {
        initialSprite_0 = mountains_0.sprite;
        initialSprite_1 = mountains_1.sprite;
        initialSprite_2 = mountains_2.sprite;
        initialSprite_3 = mountains_3.sprite;
        initialSprite_4 = mountains_4.sprite;
    }

    public void SetSprites(Sprite sprite0, Sprite sprite1, Sprite sprite2, Sprite sprite3, Sprite sprite4)
    {
        mountains_0.sprite = sprite0;
        mountains_1.sprite = sprite1;
        mountains_2.sprite = sprite2;
        mountains_3.sprite = sprite3;
        mountains_4.sprite = sprite4;
    }

    internal void RestoreSprites()
    {
        mountains_0.sprite = initialSprite_0;
        mountains_1.sprite = initialSprite_1;
        mountains_2.sprite = initialSprite_2;
        mountains_3.sprite = initialSprite_3;
        mountains_4.sprite = initialSprite_4;
    }
}
