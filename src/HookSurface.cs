using UnityEngine;

/// <summary>
/// Flag that says whether this surface accepts hooks; it can follow an attached Platform's
/// movement.
/// </summary>
public class HookSurface : MonoBehaviour
{
    [SerializeField]
    bool active = true;

    public bool disableWhileMoving;

    public bool Active
    {
        get => active;
        set => active = value;
    }

    private void Awake()
    {
        var platform = GetComponent<Platform>();
        // The platform toggling happens only when disableWhileMoving is false, and it turns the
        // surface off during movement.
        if(platform != null && disableWhileMoving == false)
        {
            platform.onMoveStart += () => { active = false; };
            platform.onMoveEnd += () => { active = true; };
        }
    }
}
