/*
 * An interaction that opens a URL read from a remote resource, then stays unavailable for ten
 * seconds.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using PlatformerPro;
using RSG;
using UnityEngine;

public class DiscordJoiner : Pilotable
{
    private const string discordUrlResource = "https://games-studio.example/reventure/discord.json";
    private bool available = true;

    public override bool IsInteractionAvailable => available;

    protected override void AfterGetControl()
    {
        // Availability returns ten seconds after control is taken, which blocks repeat opens in
        // the meantime. The hero's current interactable is also cleared.
        DOTween.Sequence().InsertCallback(10, delegate ()
        {
            available = true;
        });
        Hero.instance.Interactable = null;
    }

    protected override void AfterReturnControl()
    {
    }

    protected override IPromise BeforeGetControl()
    {
        available = false;
        UrlUtils.GetResource<DiscordServerData>(discordUrlResource, this)
            .Then(delegate (DiscordServerData data)
            {
                Application.OpenURL(data.url);
            });

        // Returns a promise that is already resolved, so control passes without waiting for the
        // fetch. The URL opens whenever the request resolves.
        return GetGenericPromiseAndResolve();
    }

    protected override IPromise BeforeReturnControl()
    {
        return GetGenericPromiseAndResolve();
    }

    protected override void OnLeftPressed()
    {
    }

    protected override void OnRightPressed()
    {
    }

    public IPromise GetGenericPromiseAndResolve()
    {
        Promise p = new Promise();
        p.Resolve();
        return p;
    }
}
