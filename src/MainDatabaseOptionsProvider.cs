/*
 * Keeps the screamers-allowed option in memory. It loads the option from the injected database on
 * construction and writes it back only when a setter has marked it dirty. onDataChanged listeners
 * get a fresh MainDatabaseOptionsData snapshot only when a change event is requested.
 */
using System;
using RSG;

public class MainDatabaseOptionsProvider : IMainDatabaseOptionsService
{
    private IDataBase mainDatabase;

    private bool dirty;

    public event Action<MainDatabaseOptionsData> onDataChanged;

    public bool ScreamersAllowed { get; private set; }

    public MainDatabaseOptionsProvider(IDataBase mainDatabase)
    {
        this.mainDatabase = mainDatabase;
        Reload();
    }

    /// <summary>
    /// Every call marks the option dirty, even when the value is unchanged, and listeners are told
    /// only when triggerChangedEvent is true.
    /// </summary>
    public void SetScreamersAllowed(bool value, bool triggerChangedEvent = false)
    {
        ScreamersAllowed = value;
        NotifyModifiedFields(triggerChangedEvent);
    }

    public void Save()
    {
        // Skips the write when nothing has been set since the last Save.
        if (!dirty)
            return;

        mainDatabase.Save(MainDatabaseOptionsKeys.SCREAMERS_ALLOWED, ScreamersAllowed);
        dirty = false;
    }

    private void NotifyModifiedFields(bool triggerChangedEvent)
    {
        SetDirty();
        TriggerChangedEvent(triggerChangedEvent);
    }

    private void Reload()
    {
        // A missing entry loads as false.
        mainDatabase.Load(MainDatabaseOptionsKeys.SCREAMERS_ALLOWED, false)
            .Done(screamersAllowed => { ScreamersAllowed = screamersAllowed; });

        //Force to trigger this event just the first thime, when the game is launched
        TriggerChangedEvent(true);
    }

    private void SetDirty()
    {
        dirty = true;
    }

    private void TriggerChangedEvent(bool trigger)
    {
        if (trigger)
        {
            onDataChanged?.Invoke(new MainDatabaseOptionsData
            {
                screamersAllowed = ScreamersAllowed
            });
        }
    }
}
