using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

/// <summary>
/// Pause menu element for the main pause menu
/// </summary>
public class PauseMainElement : PauseMenuElement
{
    [SerializeField, Title("Buttons")]
    private Button cancelButton;

    [SerializeField]
    private Button confirmButton;

    /// <summary>
    /// Intentionally empty; this element needs no event or variable setup.
    /// </summary>
    public override void Setup(PauseMenuController controller)
    {

    }
}
