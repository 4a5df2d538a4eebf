using UnityEngine;

public static class ItemUtils
{
    /// <summary>
    /// Destroys the darkstone the hero carries, if any: particles where it was, the light
    /// background back, and the narration told.
    /// </summary>
    public static void DestroyDarkstone(Hero hero, GameObject particlesPrefab, string narration)
    {
        var darkstone = hero.GetItem(ItemTypes.DarkStone);
        if (darkstone == null)
            return;

        if (particlesPrefab != null)
            Object.Instantiate(particlesPrefab, darkstone.transform.position, Quaternion.identity);
        hero.RemoveTreasure(ItemTypes.DarkStone);
        GameplayDirector.instance.isDarkStoneDestroyed = true;
        if (DarkBgController.instance != null)
            DarkBgController.instance.SetLightBg();
        Atto.Core.Get<IEventService>().Trigger(new E_Narrate { text = narration });
    }
}
