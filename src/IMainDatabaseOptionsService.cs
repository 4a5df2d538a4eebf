/*
 * Holds the screamers-allowed option; the setter raises onDataChanged with the whole data struct
 * only when asked to, and Save is a separate call.
 */
using System;

public struct MainDatabaseOptionsData
{
    public bool screamersAllowed;
}

public static class MainDatabaseOptionsKeys
{
    public const string SCREAMERS_ALLOWED = "screamersAllowed";
}

public interface IMainDatabaseOptionsService
{
    event Action<MainDatabaseOptionsData> onDataChanged;
    bool ScreamersAllowed { get; }
    void SetScreamersAllowed(bool value, bool triggerChangedEvent = false);
    void Save();
}
