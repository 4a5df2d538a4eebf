/*
 * Starts a game ending. When a child CinematicManager exists it plays that cinematic first and
 * loads the ending when it finishes. Before loading it can block hero input, and it uses
 * overrideDelay as the load delay when that is zero or more, otherwise 0.5.
 */
using Atto;
using UnityEngine;

public class EndLauncher : MonoBehaviour
{
    public EndingTypes ending = EndingTypes.Null;
    public bool blockInput = false;
    public float overrideDelay = -1;
    
    private CinematicManager cinematicManager;

    public bool IsUnlocked => Core.Get<IProgressionService>().IsEndingUnlocked(ending);

    private void Awake()
    {
        cinematicManager = GetComponentInChildren<CinematicManager>();
        // Null means no ending is set; only a warning is logged, and the component still runs.
        if(ending == EndingTypes.Null)
        {
            Debug.LogWarning("Ending is not set for end trigger: " + gameObject.name, gameObject);
        }
    }

    public void LaunchEnding()
    {
        if(cinematicManager != null)
        {
            Debug.Log("Running cinematic ending: " + ending.ToString());
            cinematicManager.PlayCinematic(RunEnding);
        }
        else
        {
            RunEnding();
        }
    }

    private void RunEnding()
    {
        if(blockInput)
        {
            Hero.instance.InputState = HeroInputState.Blocked;
        }
        
        if (overrideDelay >= 0)
            GameplayDirector.LoadEnding(ending, overrideDelay);
        else
            GameplayDirector.LoadEnding(ending, 0.5f);
    }
}
