/// <summary>
/// Two independent enums: stages of first-time-player data lookup, and title screen states.
/// </summary>
public enum FTUXPlayerDataStates
{
    Undefined,
    RetrievingData,
    FirstTime,
    NotFirstTime
}

public enum TitleStates
{ 
    None,
    WaitForPlayerStart,
    SelectSaveFile,
    LoadingSaveFile,
    Quit
}
