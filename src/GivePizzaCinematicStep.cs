/*
 * Has the hero hand the pizza item to a target and finishes when the give completes.
 */
using UnityEngine;

public class GivePizzaCinematicStep : CinematicStepBase
{
    public Transform to;

    bool given;

    public override bool IsDone()
    {
        return given;
    }

    public override void RunStep(CinematicManager manager)
    {
        ((CharacterItem_Pizza)Hero.instance.GetItem(ItemTypes.Pizza)).Give(to).Done(() => given = true);
    }
}
