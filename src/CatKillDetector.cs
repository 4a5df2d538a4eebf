/*
 * Counts kills in a static counter shared by every instance, and the Start of any instance sets it
 * back to zero. From the fourth kill on, every kill unlocks the milestone and raises the narration
 * event again.
 */
using UnityEngine;

public class CatKillDetector : MonoBehaviour
{
    const int catsToKillAndFeelSad = 4;

    private IProgressionService progression;
    private IEventService events;

    public static int catKillCount;

    // Start is called before the first frame update
    void Start()
    {
        progression = Atto.Core.Get<IProgressionService>();
        events = Atto.Core.Get<IEventService>();
        catKillCount = 0;
    }

    void OnKill()
    {
        catKillCount++;
        if (catKillCount >= catsToKillAndFeelSad)
        {
            string text = Atto.Core.Get<ILocalizationService>().GetLocalizedString("narrations/killallcats");
            progression.UnlockMilestone(MilestoneTypes.KillAllCats);
            events.Trigger(new E_Narrate() { text = text });
        }
    }
}
