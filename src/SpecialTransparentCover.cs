/*
 * Fades a cover of sprites by tweening an _Opacity property on one material copy that all child
 * sprite renderers share. At start it fades to opaque unless Hero.instance.isSuperLonk is set. Any
 * collider staying in its trigger fades it to transparent, and leaving fades it back.
 */
using UnityEngine;

using DG.Tweening;
using Sirenix.OdinInspector;

public class SpecialTransparentCover : MonoBehaviour {

    public Material transparentMaterialTemplate;

    public float fadeDuration = 0.35f;
    public Ease fadeEase = Ease.OutQuad;

    private Material materialCopy;

    private SpriteRenderer[] spriteRenderers;

    private bool isOpaque;

    private void OnValidate() {
        if (!Application.isEditor && !Application.isPlaying) {
            materialCopy.SetFloat("_Opacity", 0.5f);
        }
    }

    // Use this for initialization
    void Start () {
        // Copying the template keeps opacity changes local to this cover, and giving every child
        // renderer the same copy makes them fade together.
        materialCopy = new Material(transparentMaterialTemplate);
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (var renderer in spriteRenderers) {
            renderer.material = materialCopy;
            renderer.color = Color.white;
        }

        Hide();
    }

    private void Hide() {
        // The fade to opaque is skipped entirely while Hero.instance.isSuperLonk is true.
        if (!isOpaque && !Hero.instance.isSuperLonk) {
            isOpaque = true;
            DOTween.To(
                () => materialCopy.GetFloat("_Opacity"),
                x => materialCopy.SetFloat("_Opacity", x),
                1.0f,
                fadeDuration)
            .SetEase(fadeEase);
        }
    }

    private void Show() {
        // The isOpaque flag stops the tween from restarting, since OnTriggerStay2D calls Show on
        // every physics step.
        if (isOpaque) {
            isOpaque = false;
            DOTween.To(
                () => materialCopy.GetFloat("_Opacity"),
                x => materialCopy.SetFloat("_Opacity", x),
                0.0f,
                fadeDuration)
            .SetEase(fadeEase);
        }
    }

    private void OnTriggerStay2D(Collider2D collision) {
        Show();
    }

    private void OnTriggerExit2D(Collider2D collision) {
        Hide();
    }
}
