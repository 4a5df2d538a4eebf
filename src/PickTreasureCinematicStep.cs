/*
 * Makes the hero pick up the TreasureItem on the cinematic's object and waits for the pickup tween
 * to complete. If no such component is present, it logs an error and finishes at once, so the
 * cinematic is not left waiting.
 */
using Atto;
using DG.Tweening;

public class PickTreasureCinematicStep : CinematicStepBase
{

    TreasureItem item;
    private bool pickEnded;
    public override bool IsDone() => pickEnded;

    public override void RunStep(CinematicManager manager)
    {
        item = manager.GetComponent<TreasureItem>();
        if (item == null)
        {
            Core.Log.Error("TreasureItem Component not found in cinematic object");
            pickEnded = true;
            return;
        }

        item.PickTreasure(Hero.instance).OnComplete(() => {
            pickEnded = true;
        });
    }
}
