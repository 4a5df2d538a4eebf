using UnityEngine;

/// <summary>
/// The tilemap that covers hidden places. Show(false) uncovers them; once disabled permanently
/// (the hero's super form) they stay uncovered.
/// </summary>
public class TilemapCoversManager : MonoBehaviour
{
    public static TilemapCoversManager instance;

    private Renderer covers;
    private bool disabledPermanently;

    void Awake()
    {
        instance = this;
        covers = GetComponent<Renderer>();
    }

    public void Show(bool show)
    {
        if (covers != null)
            covers.enabled = show && !disabledPermanently;
    }

    public void DisablePermanently()
    {
        disabledPermanently = true;
        Show(false);
        enabled = false;
    }
}
