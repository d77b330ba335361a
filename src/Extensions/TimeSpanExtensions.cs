/*
 * Converts a fractional number of hours to a TimeSpan.
 */
using System;

namespace QuaraNo.Cms.Extensions;

public static class TimeSpanExtensions
{
    public static TimeSpan? HoursToTimeSpan(this double? timeIndication)
    {
        if (timeIndication == null)
            return null;

        // The whole part gives the hours and the fraction times 60 gives the minutes, truncated.
        // So 2.25 gives 2:15, while 1.01 gives 0.6 minutes, which truncates to 1:00.
        var minutes = timeIndication.Value % 1;
        var hours = timeIndication - minutes;

        return new TimeSpan((int)hours!, (int)(60 * minutes), 0);
    }
}
