/*
 * Plays the sibling CinematicManager's cinematic when a Hero enters the trigger, or when it leaves
 * if activateOnExit is set. When the cinematic finishes it can switch off the trigger collider.
 */
using UnityEngine;

[RequireComponent(typeof(CinematicManager))]
public class CinematicArea : TriggerArea
{
    [SerializeField]
    private bool deactivateGameObjectOnComplete;
    [SerializeField]
    private bool activateOnExit;

    protected override void OnTriggerEnterAction(Collider2D collider)
    {
        if (!activateOnExit && collider.GetComponent<Hero>() != null)
            GetComponent<CinematicManager>().PlayCinematic(OnCinematicFinished);
    }

    protected override void OnTriggerExitAction(Collider2D collider)
    {
        if (activateOnExit && collider.GetComponent<Hero>() != null)
            GetComponent<CinematicManager>().PlayCinematic(OnCinematicFinished);
    }

    private void OnCinematicFinished()
    {
        if (deactivateGameObjectOnComplete)
            GetComponent<Collider2D>().enabled = false;
    }
}
