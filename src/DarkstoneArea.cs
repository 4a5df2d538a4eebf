/*
 * Destroys the hero's darkstone when the hero leaves the area. If the hero is launched at that
 * moment, the destruction waits for the hero's launch-end callback.
 */
using UnityEngine;
using I2.Loc;

public class DarkstoneArea : TriggerArea
{
    [SerializeField]
    private GameObject destroyedDarkstoneParticlesPrefab;
    [SerializeField]
    private LocalizedString messageKey;

    protected override void OnTriggerExitAction(Collider2D collider)
    {
        Hero hero = collider.GetComponent<Hero>();

        if (hero != null && !hero.Launched)
        {
            ItemUtils.DestroyDarkstone(hero, destroyedDarkstoneParticlesPrefab, messageKey);
        }
        else if (hero != null && hero.Launched)
        {
            // Deferred so the destruction happens after the launch ends, not mid-flight.
            hero.AddOnLaunchableEndCallback(DestroyDarkstone);
        }
    }

    private void DestroyDarkstone()
    {
        ItemUtils.DestroyDarkstone(Hero.instance, destroyedDarkstoneParticlesPrefab, messageKey);
        // Unregisters itself, so one registration destroys the darkstone only once.
        Hero.instance.RemoveOnLaunchableEndCallback(DestroyDarkstone);
    }

    public string GetNarration()
    {
        // Returns the LocalizedString through its implicit string conversion, for DarkStoneSubarea
        // to reuse.
        return messageKey;
    }
}
