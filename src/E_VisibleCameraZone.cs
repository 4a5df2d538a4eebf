/// <summary>
/// Event data; CameraZoneController copies visible into its Visible property.
/// </summary>
public class E_VisibleCameraZone
{
    public bool visible;
}
