/// <summary>
/// Chat entry whose reading time is the fixed value given at construction, whatever the message
/// length.
/// </summary>
public class TimedChatData : ChatData
{
    float time;

    public override float TimeReading => time;

    public TimedChatData(UnityEngine.GameObject requester, float time, string message = "", bool hideAutomatically = false) : base(requester, message, hideAutomatically)
    {
        this.time = time;
    }
}
