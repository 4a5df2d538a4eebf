/*
 * Changes scenes by name and keeps the current and previous scene names for callers that branch on
 * where the player came from. Routing after gameplay and endings depends on how many endings are
 * unlocked and on the session's respawn state. Every move goes through ChangeScene, so the history
 * stays in step.
 */
using Atto;
using System;
using UnityEngine.SceneManagement;

public class SceneProvider : ISceneService
{
    private IProgressionService progression;
    private ISessionService session;

    public event EventHandler<string> onSceneChanged;

    public bool GalleryOnlyView { get; private set; }

    public string PreviousScene => _previousScene;
    public string CurrentScene => _currentScene;

    private string _currentScene = "";
    private string _previousScene = "";

    public SceneProvider()
    {
        progression = Core.Get<IProgressionService>();
        session = Core.Get<ISessionService>();
        _currentScene = SceneManager.GetActiveScene().name;

        // onSceneChanged fires for every scene load, including loads not made through this class.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            onSceneChanged?.Invoke(this, scene.name);
        };
    }

    public void GoToInitialScreen() => ChangeScene("1.InitialScreen");

    public void ExitGameplay()
    {
        session.ResetRespawnUses();

        if (progression.UnlockedEndingsCount == 0)
            GoToTitle();
        else
            GoToGallery(false);
    }

    public void StartGame()
    {
        if (progression.UnlockedEndingsCount > 0)
        {
            GoToGallery(false);
        }
        else
        {
            GoToGamePlay();
        }
    }

    public void GoToEndings() => ChangeScene("6.Ending");

    public void GoToPrototype() => ChangeScene("8.Prototype");

    /// <summary>
    /// Loads the loading scene but records 5.Gameplay as current, so the history skips the loading
    /// step.
    /// </summary>
    public void GoToGamePlay() => ChangeScene("4.Loading", "5.Gameplay");

    public void ExitEnding()
    {
        // A stored respawn sends the player to 7.WhistleOfTime and counts one more consecutive
        // use; the other branches clear respawn data and reset the uses.
        if (session.HasRespawn())
        {
            session.IncreaseRespawnUses();
            ChangeScene("7.WhistleOfTime");
        }
        else if (session.HasAllEndingsUnlockedDiscovered() && PreviousScene != "3.Gallery")
        {
            session.ResetRespawnData();
            GoToGamePlay();
            session.ResetRespawnUses();
        }
        else
        {
            session.ResetRespawnData();

            // The gallery opens in view-only mode unless the player came from the gallery.
            GoToGallery(PreviousScene != "3.Gallery");
            session.ResetRespawnUses();
        }
    }

    public void GoToGallery(bool onlyView)
    {
        GalleryOnlyView = onlyView;
        ChangeScene("3.Gallery");
    }

    public void GoToTitle() => ChangeScene("2.Title");

    private void ChangeScene(string sceneName, string overrideCurrentSceneName = null)
    {
        _previousScene = _currentScene;
        SceneManager.LoadScene(sceneName);
        _currentScene = overrideCurrentSceneName ?? sceneName;
    }
}
