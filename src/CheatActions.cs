/*
 * Exposes parameterless methods, each matching the Action signature that CheatCodes stores, which
 * either unlock all name customization through the options service or switch the hero's skin
 * through the hero skins service.
 */
using UnityEngine;

public class CheatActions : MonoBehaviour
{
    private IOptionsService optionsService;
    
    private void Awake()
    {
        // The options service is resolved once here, while the skin service is resolved again on
        // each UnlockSkin call.
        optionsService = Atto.Core.Get<IOptionsService>();
    }

    public void UnlockAllCharacterNameCustomization()
    {
        optionsService.UnlockAllCharacterCustomization();
    }

    public void RestoreDefaultSkin()
    {
        UnlockSkin(HeroSkinTypes.Normal);
    }
    public void UnlockKopuSkin()
    {
        UnlockSkin(HeroSkinTypes.Kopu);
    }
    public void UnlockPazosSkin()
    {
        UnlockSkin(HeroSkinTypes.Pazos);
    }
    public void UnlockNicocoreSkin()
    {
        UnlockSkin(HeroSkinTypes.Nicocore);
    }
    public void UnlockLapizSkin()
    {
        UnlockSkin(HeroSkinTypes.Lapiz);
    }
    public void UnlockGrowlsSkin()
    {
        UnlockSkin(HeroSkinTypes.Growls);
    }
    public void UnlockSoldaire()
    {
        UnlockSkin(HeroSkinTypes.Soldaire);
    }
    public void UnlockGodlizard()
    {
        UnlockSkin(HeroSkinTypes.Godlizard);
    }
    public void UnlockMakiseSora()
    {
        UnlockSkin(HeroSkinTypes.MakiseSora);
    }
    public void UnlockRubiuh()
    {
        UnlockSkin(HeroSkinTypes.Rubiuh);
    }

    /// <summary>
    /// Does nothing when no hero exists or when Hero.instance.isSuperLonk is set, so a skin cheat
    /// used at those times is dropped, not queued.
    /// </summary>
    private void UnlockSkin(HeroSkinTypes skin)
    {
        if (Hero.instance != null && !Hero.instance.isSuperLonk)
        {
            Atto.Core.Get<IHeroSkinsService>().Set(skin);
        }
    }
}
