/*
 * Performs a hug: it looks for a reachable IHuggable in front of the hero and, if found, tweens
 * the hero up and onto it over actionDuration; otherwise it plays a short failed animation. During
 * a hug the hero's collision masks, terminal velocity and sorting order change and pausing is
 * disabled, and timed callbacks in one DOTween sequence put them back at the end. The target's
 * collider is disabled for the same span.
 */
using DG.Tweening;
using PlatformerPro;
using UnityEngine;
using AnimationState = PlatformerPro.AnimationState;

public class CharacterItem_MrHugs : CharacterItem
{
    /*--------------------------------------------------------------------------
     * custom item variables
     * --------------------------------------------------------------------------*/

    public AudioSource failedHugSound;
    public AudioSource validHugSound;
    public GameObject hearthParticle;

    public float hugHeight = 0.5f;
    public float validHugDuration = 2f;
    public float failedHugDuration = 0.5f;
    public LayerMask collisionMask;
    public float maxHugDistance = 6f;
    public float hugOffset = 3f;

    /// <summary>
    /// Values saved at hug start and written back by the last sequence callback.
    /// </summary>
    private int previousGeometryLayers;
    private int previousPassthroughLayers;
    private int previousLayerMask;
    private float previousTerminalVelocity = 0;


    protected override void OnUse(object data)
    {
        Vector2 hugCenter;

        Transform hero = Hero.instance.transform;
        // Mathf.Sign returns 1 for zero, so heroSide is always 1 or -1.
        float heroSide = Mathf.Sign(Hero.instance.transform.localScale.x);
        var offset = heroSide * hugOffset * Vector2.right;
        // With hugOffset 3 and the hero facing left at x 10, the search centre is at x 7.
        hugCenter = (Vector2)hero.position + offset;

        // Default sizes give an unrotated 11 by 3 box around the centre.
        var collisions = Physics2D.OverlapBoxAll(hugCenter, new Vector2(maxHugDistance * 2 - 1, 3), 0);

        // Spawn heart
        Instantiate(hearthParticle, transform.position + Vector3.up * 0.5f, Quaternion.identity);
        IHuggable target = null;
        Collider2D targetCollider = null;

        // Find hug target
        foreach (var col in collisions) {
            var dist = col.transform.position - (Vector3)hugCenter;
            var sign = Mathf.Sign(dist.x);
            // A collider counts when it lies on the facing side of the centre, within
            // maxHugDistance horizontally and half of it vertically; one exactly level with the
            // centre in x counts only when facing right, since Sign(0) is 1.
            if (sign == heroSide && Mathf.Abs(dist.x) < maxHugDistance && Mathf.Abs(dist.y) < maxHugDistance * 0.5f) // In range / front of hero
            {
                var hugTarget = col.GetComponentInParent<IHuggable>();
                Debug.DrawLine(hugCenter, col.transform.position, Color.red, 3);
                if (hugTarget != null) // IHuggable
                {
                    // Targets that can pass obstacles skip the line-of-sight test; others need a
                    // clear line on collisionMask. The first match in overlap order wins.
                    if (hugTarget.CanPassObstacles || !Physics2D.Linecast(hugCenter, col.transform.position, collisionMask)) // Is reachable
                    {
                        Debug.DrawLine(hugCenter, col.transform.position, Color.green, 3);
                        // The collider stays disabled until the final callback re-enables it.
                        col.enabled = false;
                        targetCollider = col;
                        target = hugTarget;
                        break;
                    }
                }
            }
        }

        // Perform hugging
        if (target != null)
        {
            target.hugTarget.SendMessage("OnHugStart", SendMessageOptions.DontRequireReceiver);

            Debug.Log($"Found hug target: {target.ToString()}");
            // Stops a quarter unit short of the target: a target 4 units away gives offsetDist
            // 3.75 and, with validHugDuration 2, actionDuration 5.75.
            float offsetDist = Mathf.Abs(target.hugTarget.transform.position.x - hero.position.x) - 0.25f;
            actionDuration = validHugDuration + offsetDist;
            Hero.instance.character.ForceAnimation(AnimationState.Hook, actionDuration);
            GameplayDirector.instance.PauseDisabled = true;
            validHugSound.Play();

            previousGeometryLayers = Hero.instance.character.geometryLayerMask;
            previousPassthroughLayers = Hero.instance.character.passthroughLayerMask;
            previousLayerMask = Hero.instance.character.layerMask;
            previousTerminalVelocity = Hero.instance.character.terminalVelocity;
            // Zeroed masks and terminal velocity let the tween carry the hero through geometry
            // without falling. Only the final callback restores them, and the pause with them.
            Hero.instance.character.geometryLayerMask = 0;
            Hero.instance.character.passthroughLayerMask = 0;
            Hero.instance.character.layerMask = 0;
            Hero.instance.character.terminalVelocity = 0;

            var sortingOrder = Hero.instance.spriteRenderer.sortingOrder;
            // Sorting order 60 is held for the whole hug; the old value is restored at the end.
            Hero.instance.spriteRenderer.sortingOrder = 60;

            float offsetToX = hero.position.x + heroSide * offsetDist;
            Sequence seq = DOTween.Sequence();


            // Horizontal travel takes the first half; meanwhile Y rises in the first quarter to
            // hugHeight above the higher of hero and target, then drops to just above the target's
            // Y in the second quarter.
            seq.Insert(0, hero.DOMoveX(offsetToX, actionDuration * 0.5f).SetEase(Ease.Linear));
            seq.Insert(0, hero.DOMoveY(
                Mathf.Max(hero.position.y + hugHeight, target.hugTarget.transform.position.y + hugHeight),
                actionDuration * 0.25f).SetEase(Ease.OutQuad));
            seq.Insert(actionDuration * 0.25f, hero.DOMoveY(
                target.hugTarget.transform.position.y + 0.125f,
                actionDuration * 0.25f).SetEase(Ease.InQuad));
            // The second half tweens to the point already reached, so the hero holds position
            // while hugging.
            seq.Insert(actionDuration * 0.5f, hero.DOMove(
                new Vector3(offsetToX, target.hugTarget.transform.position.y + 0.125f, hero.position.z),
                actionDuration * 0.5f));
            // At the halfway mark the Hugging animation runs for the remaining half and a heart
            // spawns between the item and the target.
            seq.InsertCallback(actionDuration * 0.5f,
                () =>
                {
                    Hero.instance.character.ForceAnimation(AnimationState.Hugging, actionDuration * 0.5f);
                });
            seq.InsertCallback(actionDuration * 0.5f, () =>
            {
                Instantiate(hearthParticle,
                    (transform.position + target.hugTarget.transform.position) * 0.5f + Vector3.up * 0.5f,
                    Quaternion.identity);
            });
            // target.Hug fires at the quarter mark, when the hero reaches the top of the arc.
            seq.InsertCallback(actionDuration * 0.25f, () =>
            {
                target.Hug();
            });
            seq.InsertCallback(actionDuration, () =>
            {
                Hero.instance.spriteRenderer.sortingOrder = sortingOrder;
            });
            // Restores the collider, tells the target the hug ended, puts back the saved masks and
            // terminal velocity, and allows pausing again.
            seq.InsertCallback(actionDuration, () =>
            {
                if (targetCollider != null)
                {
                    targetCollider.enabled = true;
                }

                target.hugTarget.SendMessage("OnHugEnd", SendMessageOptions.DontRequireReceiver);
                Hero.instance.character.passthroughLayerMask = previousPassthroughLayers;
                Hero.instance.character.geometryLayerMask = previousGeometryLayers;
                Hero.instance.character.layerMask = previousLayerMask;
                Hero.instance.character.terminalVelocity = previousTerminalVelocity;
                GameplayDirector.instance.PauseDisabled = false;
            });

        }
        // Miss and play failed animation
        else
        {
            // A miss only sets actionDuration to failedHugDuration and plays the Grabbed
            // animation; nothing is moved.
            failedHugSound.Play();
            actionDuration = failedHugDuration;
            Hero.instance.character.ForceAnimation(AnimationState.Grabbed, actionDuration);
        }
    }

    public override void PrepareToSacrifice()
    {
        base.PrepareToSacrifice();
        transform.localScale = Vector2.one;
    }
}
