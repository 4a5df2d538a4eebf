/*
 * Shows and hides a panel with a shadow behind it, sliding and fading both with DOTween sequences.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Controller to display and hide popups that work with this controller
/// </summary>
public class PopupController : MonoBehaviour
{
    [SerializeField] Image backgroundShadow;
    [SerializeField] RectTransform panel;

    Vector2 originalPanelPosition;
    CanvasGroup panelCanvasGroup;

    void Awake()
    {
        // Captured before any tween, so every Show returns the panel to its layout position.
        originalPanelPosition = panel.anchoredPosition;

        panelCanvasGroup = panel.GetComponent<CanvasGroup>();
        // A CanvasGroup is added if missing, because the fades act on its alpha.
        if (panelCanvasGroup == null)
        {
            panelCanvasGroup = panel.gameObject.AddComponent<CanvasGroup>();
        }
    }

    public void Show()
    {
        panel.gameObject.SetActive(true);
        panel.anchoredPosition = originalPanelPosition;
        backgroundShadow.gameObject.SetActive(true);
        // The joined tweens run together: the panel rises from anchored y 50 to its original y
        // over 0.7 s while the shadow and panel fade in.
        DOTween.Sequence()
                .Join(backgroundShadow.DOFade(0.75F, 0.5F))
                .Join(panel.DOAnchorPosY(50, 0.7F, false)
                            .From()
                            .SetEase(Ease.OutExpo))
                .Join(panelCanvasGroup.DOFade(1, 0.5F));
    }

    public void Hide()
    {
        // Moves the panel 50 units above its original position while fading out, then deactivates
        // the panel and shadow once all the tweens end.
        DOTween.Sequence()
                .Join(panel.DOAnchorPos(originalPanelPosition + Vector2.up * 50, 0.3F, false))
                .Join(backgroundShadow.DOFade(0, 0.3F))
                .Join(panelCanvasGroup.DOFade(0, 0.3F))
                .OnComplete(() =>
                {
                    panel.gameObject.SetActive(false);
                    backgroundShadow.gameObject.SetActive(false);
                });
    }
}
