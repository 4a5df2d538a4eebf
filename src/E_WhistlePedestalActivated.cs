/// <summary>
/// Event data: a whistle pedestal id and a playSound flag.
/// </summary>
public class E_WhistlePedestalActivated
{
    public int id;
    public bool playSound;
}
