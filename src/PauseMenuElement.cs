using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

/// <summary>
/// Base Class for the datastructure of the pause menu, which is made to be completely revamped.
/// This class establishes the standard for receiving and parsing data.
/// 
/// Derived classes must implement each of its methods. Setup is used to initialize events and variables.
/// </summary>
public abstract class PauseMenuElement : MonoBehaviour
{
    /// <summary>
    /// Initializes events and variables
    /// </summary>
    /// <param name="controller">Pause menu controller for proper LTDescr handling</param>
    public abstract void Setup(PauseMenuController controller);
    
    /// <summary>
    /// Must be assigned in every derived element, since OnEnable selects it unconditionally.
    /// </summary>
    [SerializeField] Button selectedButton;

    /// <summary>
    /// Showing or hiding an element is simply activating or deactivating its game object.
    /// </summary>
    public virtual bool Displayed
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    void OnEnable()
    {
        selectedButton.Select();
    }
}
