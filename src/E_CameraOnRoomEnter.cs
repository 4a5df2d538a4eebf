/// <summary>
/// Event data for a camera room entry; its name gets localized.
/// </summary>
public class E_CameraOnRoomEnter
{
    public int id;
    public string name;
}
