using System;

/// <summary>
/// Asks the camera to play its enter transition; the callback runs when it ends.
/// </summary>
public class E_CameraTransitionEnter
{
    public Action OnTransitionEnterEnded;
}
