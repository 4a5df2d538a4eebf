using System;

/// <summary>
/// Member names are the AudioMixer's exposed volume parameters.
/// </summary>
public enum AudioGroups
{
    Master,
    FX,
    Music
}

public enum ControlTypes
{
    Keyboard,
    Gamepad,
    Touch
}

/// <summary>
/// The player options as saved in "options.sav". resolutionIndex -1 means not chosen yet (first
/// run); volumes are levels, 10 being the top of the default 0..10 scale.
/// </summary>
[Serializable]
public class OptionData
{
    public bool fullscreen = true;
    public bool vSync = true;
    public int resolutionIndex = -1;
    public ControlTypes controlType;
    public int generalVolumeLevel = 10;
    public int FXVolumeLevel = 10;
    public int musicVolumeLevel = 10;
    public bool twitchEnabled;
    public string twitchChannel = "";
    public bool twitchSuscribersOnly;
    public bool twitchPersistentJoin;

    public void SetAudioData(AudioGroups audioGroup, int level)
    {
        switch (audioGroup)
        {
            case AudioGroups.Master:
                generalVolumeLevel = level;
                break;
            case AudioGroups.FX:
                FXVolumeLevel = level;
                break;
            case AudioGroups.Music:
                musicVolumeLevel = level;
                break;
        }
    }

    public void SetTwitchData(bool enabled, string channel, bool suscribersOnly, bool persistentJoin)
    {
        twitchEnabled = enabled;
        twitchChannel = channel;
        twitchSuscribersOnly = suscribersOnly;
        twitchPersistentJoin = persistentJoin;
    }
}
