/*
 * Chat entry with zero reading time; its parameterless constructor sets no requester or message
 * and does not fetch localization.
 */
using UnityEngine;

public class WithoutTimeReadingChatData : ChatData
{
    public override float TimeReading => 0;

    public WithoutTimeReadingChatData(GameObject requester, string message = "", bool hideAutomatically = false) : base(requester, message, hideAutomatically) { }

    public WithoutTimeReadingChatData() { }
}
