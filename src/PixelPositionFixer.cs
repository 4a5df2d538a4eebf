using UnityEngine;

/// <summary>
/// Snaps its object to the pixel grid, so sprites moved by code do not sit between pixels.
/// </summary>
public class PixelPositionFixer : MonoBehaviour
{
    [SerializeField] private float pixelsPerUnit = 8;

    public void FixPosition()
    {
        var position = transform.position;
        transform.position = new Vector3(Snap(position.x), Snap(position.y), position.z);
    }

    private float Snap(float value) => Mathf.Round(value * pixelsPerUnit) / pixelsPerUnit;
}
