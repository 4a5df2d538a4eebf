/*
 * Destroys the hero's darkstone as soon as the hero enters this area. It uses the particle prefab
 * set here and the narration text taken from the linked DarkstoneArea.
 */
using UnityEngine;

public class DarkStoneSubarea : TriggerArea
{
    [SerializeField]
    private GameObject destroyedDarkstoneParticlesPrefab;
    [SerializeField]
    private DarkstoneArea baseArea;

    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        Hero hero = collider.GetComponent<Hero>();

        if (hero != null)
        {
            ItemUtils.DestroyDarkstone(hero, destroyedDarkstoneParticlesPrefab, baseArea.GetNarration());
        }
    }
}
