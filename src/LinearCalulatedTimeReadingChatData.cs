/*
 * A chat entry whose reading time grows linearly with text length. The time is length × factor +
 * minimum; with the defaults, 20 characters give 20 × 0.15 + 1 = 4. The raw stored text is
 * measured, so a localization key counts by its own length.
 */
using UnityEngine;

public class LinearCalulatedTimeReadingChatData : ChatData
{
    float readingTimeFactor;
    float minDisplayTime;

    public override float TimeReading => message.Length * readingTimeFactor + minDisplayTime;

    public LinearCalulatedTimeReadingChatData(GameObject requester, string message = "", float minDisplayTime = 1f, float readingTimeFactor = 0.15f, bool hideAutomatically =false, ChatImportances importance = ChatImportances.Undefined) : base(requester, message, hideAutomatically) {
        this.message = message;
        this.importance = importance;
        this.readingTimeFactor = readingTimeFactor;
        this.minDisplayTime = minDisplayTime;
    }
}
