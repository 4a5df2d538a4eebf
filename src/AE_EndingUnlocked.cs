/// <summary>
/// Analytics payload sent the first time an ending is reached.
/// </summary>
public class AE_EndingUnlocked
{
    public EndingTypes endingType;
    public int endingsUnlocked;
    public int itemsObtained;
    public float playingTime;
}
