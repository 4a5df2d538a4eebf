using DG.Tweening;
using UnityEngine;
using AnimationState = PlatformerPro.AnimationState;

/// <summary>
/// Hook: handed the HookPoint the hero found above it, pulls the hero up to the impact point in
/// actionDuration, with the hook animation and neither input nor fall on the way.
/// </summary>
public class CharacterItem_Hook : CharacterItem
{
    protected override void OnUse(object data)
    {
        var hookPoint = (HookPoint)data;
        var hero = Hero.instance;
        var previousTerminalVelocity = hero.character.terminalVelocity;

        hero.SetPlayerInputEnabled(false);
        hero.character.SetVelocityY(0);
        hero.character.terminalVelocity = 0;
        hero.character.ForceAnimation(AnimationState.Hook, actionDuration);

        hero.transform.DOMove(hookPoint.impactPosition, actionDuration).OnComplete(() =>
        {
            hero.character.terminalVelocity = previousTerminalVelocity;
            hero.SetPlayerInputEnabled(true);
        });
    }
}
