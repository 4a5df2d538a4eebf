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
        // With disableWhileMoving set, the platform turns the surface off during movement.
        if(platform != null && disableWhileMoving)
        {
            platform.onMoveStart += () => { active = false; };
            platform.onMoveEnd += () => { active = true; };
        }
    }
}
