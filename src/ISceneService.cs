/*
 * Scene navigation contract: methods move between the title, gameplay, gallery, endings and other
 * scenes, and changes are raised with a string argument.
 */
using System;

public interface ISceneService
{
    event EventHandler<string> onSceneChanged;

    bool GalleryOnlyView { get; }
    string PreviousScene { get; }
    string CurrentScene { get; }

    void GoToInitialScreen();
    void GoToTitle();
    void GoToGamePlay();
    void GoToGallery(bool interactable);
    void GoToPrototype();
    void ExitEnding();
    void GoToEndings();
    void ExitGameplay();
    void StartGame();
}
