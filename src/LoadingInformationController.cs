/*
 * Fills two loading-screen texts once in Start. The first is the in-game time that passed before
 * the last unlocked ending, or a repeated-ending message. The second is a players percentage from
 * the statistics service for the current unlocked count, drawn in percentageColor. With no endings
 * unlocked, the first text is blank and the second shows the loading term instead.
 */
using System;
using UnityEngine;
using TMPro;
using I2.Loc;
using Sirenix.OdinInspector;

public class LoadingInformationController : MonoBehaviour
{
    [Title("Text references")]
    [SerializeField] TextMeshProUGUI timeInLastRun;
    [SerializeField] TextMeshProUGUI playersEndingsUnlockedPercentage;
    [SerializeField] Color percentageColor;

    [Title("Localized strings")]
    [SerializeField] LocalizedString endingRepeatedTimeKey;
    [SerializeField] LocalizedString playersPercentageKey;
    [SerializeField] LocalizedString timePassedKey;
    [SerializeField] LocalizedString yearsLaterKey;
    [SerializeField] LocalizedString monthsLaterKey;
    [SerializeField] LocalizedString weeksLaterKey;
    [SerializeField] LocalizedString daysLaterKey;
    [SerializeField] LocalizedString noDaysKey;

    /// <summary>
    /// An I2 term looked up directly by LocalizationManager when no endings are unlocked.
    /// </summary>
    const string loadingKey = "ui/loading/loading";

    IProgressionService progression;
    ISessionService session;
    ISceneService sceneService;

    void Awake()
    {
        progression = Atto.Core.Get<IProgressionService>();
        session = Atto.Core.Get<ISessionService>();
        sceneService = Atto.Core.Get<ISceneService>();
    }

    void Start()
    {
        SetStrings();
    }

    void SetStrings()
    {
        SetTimeInLastRunString();
        SetPlayersPercentaje();
    }

    private void SetPlayersPercentaje()
    {
        // The value is rounded to two decimals, and any comma is replaced with a dot, so a culture
        // that prints "12,35" still shows "12.35".
        var playersEndingsUnlockedPercent = Math.Round(Atto.Core.Get<IStatisticService>().PlayersEndingsUnlockedPercentage(progression.UnlockedEndingsCount),2).ToString().Replace(',', '.');
        // Wraps the value in a TextMeshPro color tag using percentageColor as hex RGB, for example
        // "<color=#FF8800>12.35%</color>".
        string coloredText = $"<color=#{ColorUtility.ToHtmlStringRGB(percentageColor)}>{playersEndingsUnlockedPercent}%</color>";
        
        if(progression.UnlockedEndingsCount == 0)
        {
            playersEndingsUnlockedPercentage.text = LocalizationManager.GetTranslation(loadingKey);
        }
        else
        {
            // The key's translation is the format string, and {0} receives the colored percentage.
            playersEndingsUnlockedPercentage.text = string.Format(playersPercentageKey, coloredText);
        }
    }

    private void SetTimeInLastRunString()
    {
        if (progression.UnlockedEndingsCount == 0) 
        {
            timeInLastRun.text = "";
            return;
        }

        // The repeated-ending text is used only when the last run's ending already had its initial
        // text read and the previous scene was "6.Ending". In every other case the days passed are
        // shown.
        if (session.IsInitialTextReaded(progression.EndingUnlockedInLastRun.endingType) && GetSceneCondition()) 
        {
            timeInLastRun.text = endingRepeatedTimeKey;
        }
        else 
        {
            // The last run's days passed are turned into a short string built from the localized
            // year, month, week, day and no-time texts.
            timeInLastRun.text = InsideGameTime.MinimizedDaysString(progression.EndingUnlockedInLastRun.amountOfDaysPassed, new TimeStrings()
            {
                years = yearsLaterKey,
                months = monthsLaterKey,
                weeks = weeksLaterKey,
                days = daysLaterKey,
                noTimePassed = noDaysKey,
            });
        }
    }

    bool GetSceneCondition() 
    {
        return sceneService.PreviousScene == "6.Ending";
    }
}
