/*
 * Activates one of two background objects and deactivates the other, and records which one in
 * IsDark. The static field holds the last instance to run Awake.
 */
using UnityEngine;

/// <summary>
/// Switches the scene's background between its dark and its light look.
/// </summary>
public class DarkBgController : MonoBehaviour
{
    public static DarkBgController instance;

    [SerializeField]
    GameObject darkBackground;
    [SerializeField]
    GameObject lightBackground;

    public bool IsDark { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void SetDarkBg() => SetBackground(true);

    public void SetLightBg() => SetBackground(false);

    void SetBackground(bool dark)
    {
        IsDark = dark;
        if (darkBackground != null)
            darkBackground.SetActive(dark);
        if (lightBackground != null)
            lightBackground.SetActive(!dark);
    }
}
