/*
 * Fills the pause menu's progression texts from IProgressionService each time Refresh is called.
 */
using Atto;
using UnityEngine;
using TMPro;
using I2.Loc;

/// <summary>
/// Controller for the pause progression section.
/// 
/// Displays information of the progression of the player.
/// </summary>
public class PauseProgressionInfoController : MonoBehaviour
{
    static readonly string endingsUnlockedFormat = "{0}/{1}";

    [SerializeField]
    TextMeshProUGUI endingsUnlocked;

    [SerializeField]
    TextMeshProUGUI timePlaying;

    IProgressionService progression;

    void Awake()
    {
        progression = Core.Get<IProgressionService>();
    }

    #region External API

    public void Refresh()
    {
        // Shows unlocked over total endings, for example "3/10"; the time shown adds the saved
        // playing time to the current run's time.
        endingsUnlocked.text = string.Format(endingsUnlockedFormat, progression.UnlockedEndingsCount, progression.GetAllEndings().Count);
        timePlaying.text = InsideGameTime.GetTimeFormat(progression.GetCurrentTimePlaying() + GameplayDirector.CurrentRunTime);
    }

    #endregion
}
