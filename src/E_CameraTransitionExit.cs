using System;

/// <summary>
/// Asks the camera to play its exit transition; the callback runs when the screen is covered.
/// </summary>
public class E_CameraTransitionExit
{
    public Action OnTransitionExitEnded;
}
