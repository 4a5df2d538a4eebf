using UnityEngine;

/// <summary>
/// Holds the minimap picture of the level and maps world positions onto its pixels: worldArea is
/// the part of the world the picture covers.
/// </summary>
public class MinimapManager : MonoBehaviour
{
    public static MinimapManager instance;

    public Texture minimapTexture;
    [SerializeField] Rect worldArea = new Rect(0, 0, 100, 100);

    void Awake()
    {
        instance = this;
    }

    public static Vector2 WorldToMapPosition(Vector3 worldPosition)
    {
        var area = instance.worldArea;
        var texture = instance.minimapTexture;
        return new Vector2((worldPosition.x - area.x) / area.width * texture.width, (worldPosition.y - area.y) / area.height * texture.height);
    }
}
