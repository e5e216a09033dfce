/*
 * Formats hours, minutes and seconds as two-digit fields. Days are dropped, so 1 day 2:03:04
 * prints as "02:03:04".
 */
using System;

namespace Torrerio.WindowsPhone.Common
{
    public class TimeSpanHelper
    {
        public static string ToHHMMSS(TimeSpan timespan)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds);
        }
    }
}
