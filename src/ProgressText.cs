/*
 * Shows the game progression percentage followed by a percent sign, set in Awake and again on each
 * Refresh.
 */
using Atto;
using UnityEngine;
using TMPro;
using I2.Loc;

public class ProgressText : MonoBehaviour
{
    static readonly string endingsUnlockedFormat = "{0}%";

    [SerializeField]
    TextMeshProUGUI endingsUnlocked;

    IProgressionService progression;

    void Awake()
    {
        progression = Core.Get<IProgressionService>();
        Refresh();
    }

    #region External API

    public void Refresh()
    {
        endingsUnlocked.text = string.Format(endingsUnlockedFormat, progression.GameProgressionPercentaje);
    }

    #endregion
}
