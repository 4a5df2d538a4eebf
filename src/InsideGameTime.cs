/*
 * Static helpers that turn day counts and second counts into display strings, using 30-day months
 * and 360-day years.
 */
using UnityEngine;

public static class InsideGameTime
{
    public const string HourFormat = "{0:D3}:{1:D2}:{2:D2}";

    private const int MaxSecondsToHourFormat = 3599819;

    public static int ToYears(int days)
    {
        return days / 360;
    }

    public static int ToMonths(int days)
    {
        return days / 30;
    }

    public static int ToWeeks(int days)
    {
        return days / 7;
    }

    /// <summary>
    /// Picks the largest unit reached; for example, 45 days gives strings.months with 1. Zero or
    /// negative days give noTimePassed.
    /// </summary>
    public static string MinimizedDaysString(int days, TimeStrings strings)
    {
        if (days >= 360) return string.Format(strings.years, ToYears(days));
        if (days >= 30) return string.Format(strings.months, ToMonths(days));
        if (days >= 7) return string.Format(strings.weeks, ToWeeks(days));
        if (days >= 1) return string.Format(strings.days, days);

        return strings.noTimePassed;
    }

    public static int ToMinutesModule(float seconds)
    {
        // Mathf.Repeat keeps the whole minutes in the range 0 to 59.
        return (int)Mathf.Repeat((int)seconds / 60, 60);
    }

    public static int ToHours(float seconds)
    {
        return (int)seconds / 3600;
    }

    public static int ToSecondsModule(float seconds)
    {
        return (int)Mathf.Repeat(seconds, 60);
    }

    /// <summary>
    /// Clamps to the range 0 to MaxSecondsToHourFormat, then formats hours with at least three
    /// digits; for example, 3725.4 seconds gives 001:02:05.
    /// </summary>
    public static string GetTimeFormat(float seconds)
    {
        float clampedSeconds = Mathf.Clamp(seconds, 0, MaxSecondsToHourFormat);
        return string.Format(HourFormat, ToHours(clampedSeconds), ToMinutesModule(clampedSeconds), ToSecondsModule(clampedSeconds));
    }
}
