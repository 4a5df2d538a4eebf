/*
 * Drives a freed hero NPC that shows loading particles until its skin subscription resolves.
 * OnRecruit waits on the promise set by the jail, then stops the particles, shows the skin's
 * standing sprite, fills the chat line and announces the new hero. Later sprite reloads are picked
 * up through the skin's observable sprites.
 */
using I2.Loc;
using RSG;
using Atto;
using UnityEngine;

public class RescuedNPC : NPC
{
    public IPromise<SkinDataInfo> onSubscribeSkin;
    public SkinDataInfo skin;
    public LocalizedString chatKey;
    public DisplayChat chat;
    public ParticleSystem loadingParticles;

    static readonly string NewHeroJoins = "narrations/newherojoins";
    static readonly string NewHeroLeft = "narrations/newheroleft";

    static readonly string SomeoneKey = "general/someone";

    private IHeroSkinsService skinDB;

    private void Awake()
    {
        skinDB = Core.Get<IHeroSkinsService>();
    }

    public void RefreshChat(SkinDataInfo skin)
    {
        // Chat text is rebuilt only when the skin has a name or an owner; otherwise the previous
        // text stays.
        if (skin.Name.Length > 0 || skin.Owner.Length > 0)
        {
            string owner = skin.Owner;

            // An owner of "[unknown]" is replaced by the localized text for the someone key, with
            // its first letter capitalized.
            if (owner == "[unknown]")
                owner = Core.Get<ILocalizationService>().GetLocalizedString(SomeoneKey).FirstCharToUpper();

            chat.TextToDisplay = string.Format(chatKey, skin.Name, owner);
        }
    }


    public void OnRecruit()
    {
        chat.TextToDisplay = "I am\n error.";

        onSubscribeSkin.Then(skin =>
        {
            this.skin = skin;

            DeactivateParticles();

            skin.ObservableSprites.onValueChanged += OnSpritesLoaded;

            RefreshChat(skin);
            GetComponent<SpriteRenderer>().sprite = skin.Sprites["Lonk_Stand"];
            TreasureTextManager.DisplayMessageByLocalizationKey(NewHeroJoins, -1f, skin.Name);
        });
    }

    private void DeactivateParticles()
    {
        var emission = loadingParticles.emission;
        var main = loadingParticles.main;

        // Zero emission with looping off lets particles already emitted finish instead of cutting
        // them off.
        emission.rateOverTime = 0f;
        main.loop = false;
    }

    private void OnSpritesLoaded(System.Collections.Generic.Dictionary<string, Sprite> sprites)
    {
        GetComponent<SpriteRenderer>().sprite = sprites["Lonk_Stand"];
    }

    private void OnKill()
    {
        skinDB.Unsubscribe(skin.ID);
        TreasureTextManager.DisplayMessageByLocalizationKey(NewHeroLeft, -1f, skin.Name);
    }
}
