/*
 * Every frame, resizes the Image to follow its sprite's pixel size at 100 UI units per 10 sprite
 * pixels on each axis. For example, a 32×16 sprite gives a 320×160 sizeDelta.
 */
using UnityEngine;
using UnityEngine.UI;

public class FitImageToSpriteSize : MonoBehaviour
{
    private Image image;
    private Vector2 originalPixelSize = new Vector2(10,10);
    private Vector2 originalDelta = new Vector2(100,100);

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {
        if (image == null)
            image = GetComponent<Image>();

        var pixelSize = new Vector2(image.sprite.rect.width, image.sprite.rect.height);
        var proportion = new Vector2(pixelSize.x/originalPixelSize.x, pixelSize.y/originalPixelSize.y);
        var newDelta = new Vector2(originalDelta.x * proportion.x, originalDelta.y * proportion.y);
        image.rectTransform.sizeDelta = newDelta;
    }
}
