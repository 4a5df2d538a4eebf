/*
 * Shows a character's health as child icons under the first child, turning on as many as the
 * value. Each change makes the display fully visible, then fades it out. Every frame it is
 * mirrored horizontally to match the facing of the enemy, or of the hero when no enemy is set.
 */
using PlatformerPro;
using DG.Tweening;
using UnityEngine;

public class HealthDisplay : MonoBehaviour
{
    public CharacterHealth characterHealth;

    public Enemy enemy;

    private CanvasGroup canvasGroup;
    private Tweener tweener;
    private Transform target;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        HealthChanged();
    }

    private void LateUpdate()
    {
        // Flip the enemy UI based on it's look direction.
        bool lookingLeft;
        // With no enemy assigned, the display follows Hero.instance's facing.
        if (enemy == null)
            lookingLeft = Hero.instance.transform.localScale.x < 0;
        else
            lookingLeft = enemy.transform.localScale.x < 0;

        transform.localScale = new Vector3 ( lookingLeft ? -1 : 1, transform.localScale.y, transform.localScale.z );    
    }

    void HealthChanged()
    {
        if (characterHealth == null) return;
        // Nothing is shown while the hero is in its isSuperLonk state.
        if (Hero.instance.isSuperLonk) return;
        SetHealth(characterHealth.CurrentHealth);
    }

    public void SetHealth(int value)
    {
        canvasGroup.alpha = 1;

        foreach (Transform h in transform.GetChild(0))
        {
            // With value 3 and five icons, indices 0–2 are shown and 3–4 are hidden.
            h.gameObject.SetActive(h.GetSiblingIndex() < value);
        }
    
        // The previous fade is killed, so each change restarts at full alpha, holds 1 s, then
        // fades over 0.5 s.
        if (tweener != null)
        {
            tweener.Kill();
        }

        tweener = canvasGroup.DOFade(0, 0.5f).SetDelay(1);
    }
}
