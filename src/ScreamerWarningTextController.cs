/*
 * Startup panel that stays hidden until the first-screen queue activates it, then opens its
 * narration options. Each public setter stores whether screamers are allowed, saves the options
 * database, and asks InitialScreenDirector to show the next queued panel.
 */
using Atto;
using UnityEngine;


[RequireComponent(typeof(NarrationOptionLauncher))]
public class ScreamerWarningTextController : MonoBehaviour, IFirstScreenQueuablePanel
{
    NarrationOptionLauncher launcher;

    void Awake()
    {
        launcher = GetComponent<NarrationOptionLauncher>();
        // Starts hidden; only Activate shows it.
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        launcher.TriggerOptions();
    }

    public void ActivateScreamers()
    {
        SetScreamers(true);
    }

    public void DeactivateScreamers()
    {
        SetScreamers(false);
    }

    void SetScreamers(bool allowed)
    {
        AllowScreamers(allowed);
        InitialScreenDirector.TryShowNextPanel();
    }

    static void AllowScreamers(bool allowed)
    {
        Core.Get<IMainDatabaseOptionsService>().SetScreamersAllowed(allowed, true);
        Core.Get<IMainDatabaseOptionsService>().Save();
    }
}
