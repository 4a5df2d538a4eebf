/*
 * Holds the settings of one ending and serves its localized title, narration, hint and next intro
 * text. The texts are fetched lazily from the localization service on first access, and
 * RefreshStrings is subscribed to the service's localize event so they follow language changes.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[Serializable]
public class EndingData 
{
	/// <summary>
	/// Static, so the service is resolved once and shared by all endings.
	/// </summary>
	private static ILocalizationService localization;

    private EndingStrings endingStrings;

    public int priority = 10000;
    public bool enabled;
    public string keyToRenameOnNextRun = "";
    public int amountOfDaysPassed = 1;
    public float animationDelay = 5;
    [EnumPaging]
    public EndingTypes endingType;
    public HeroSkinTypes skinToChange;
    public ChangeSkinModes changeSkinMode;
    public bool overrideName = false;
    public Sprite endingPic;
    public Texture LutTexture;
    
    private int endingId
    {
        get { return (int)endingType; }
    }
    public string Title
    {
        get
        {
            GetEndingStringsIfNull();
            return endingStrings.title;
        }
    }
    public string Narration
    {
        get
        {
            GetEndingStringsIfNull();
            return endingStrings.narration;
        }
    }
    public string Hint
    {
        get
        {
            GetEndingStringsIfNull();
            return endingStrings.hint;
        }
    }
    public string NextIntroText
    {
        get
        {
            GetEndingStringsIfNull();
            return endingStrings.nextItroText;
        }
    }
    
    /// <summary>
    /// Loads and subscribes when nothing was loaded yet; otherwise re-reads the texts without
    /// subscribing again.
    /// </summary>
    public void ForceRefreshStrings()
    {
        if (endingStrings == null)
        {
            GetEndingStrings();
        }
        else
        {
            RefreshStrings();
        }
    }

    private void GetEndingStringsIfNull()
    {
        if (endingStrings == null)
        {
            GetEndingStrings();
        }
    }
    private void GetEndingStrings()
    {
        if(localization == null)
        {
            localization = Atto.Core.Get<ILocalizationService>();
        }

        RefreshStrings();
        // Subscribed after the first read, so later localization events replace endingStrings for
        // this ending type.
        localization.onLocalizeEvent += RefreshStrings;
    }

    void RefreshStrings()
    {
        endingStrings = localization.GetEndingString(endingType);
    }
}
