using System;
using System.Globalization;

namespace Torrerio.WindowsPhone.Common
{
    public class DateTimeHelper
    {
        /// <summary>
        /// Define the day now (00:00:00AM).
        /// </summary>
        public static DateTime Today
        {
            get
            {
                return DateTime.Now.Date;
            }
        }
        /// <summary>
        /// Define whether this DateTime is today.
        /// </summary>
        /// <param name="dateTime">The DateTime to be tested.</param>
        /// <returns>True for today.</returns>
        public static bool IsToday(DateTime dateTime)
        {
            // Day, month and year are compared against DateTime.Now. The time of day and
            // DateTimeKind are ignored.
            return DateTime.Now.Date.Day == dateTime.Day &&
                    dateTime.Month == DateTime.Now.Month &&
                    DateTime.Now.Date.Year == dateTime.Year;
        }


        public static DateTime GetDateTimeByDay(DateTime dateTime)
        {
            return dateTime.Date;
        }
        /// <summary>
        /// Get first day of the month of the input dateTime.
        /// </summary>
        /// <param name="dateTime">The DateTime to be tested.</param>
        /// <returns>The first day of the month.</returns>
        public static DateTime GetMonthFirstDay(DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, 1);
        }
        /// <summary>
        /// Get last day of the month of the input dateTime.
        /// </summary>
        /// <param name="dateTime">The DateTime to be tested.</param>
        /// <returns>The last day of the month.</returns>
        public static DateTime GetMonthLastDay(DateTime dateTime)
        {
            // For example, 15 Feb 2024 becomes 1 Mar 2024, minus one day, which is 29 Feb 2024.
            // The time is midnight.
            return GetMonthFirstDay(dateTime).AddMonths(1).AddDays(-1);
        }
        /// <summary>
        /// Get first day of the year of the input dateTime.
        /// </summary>
        /// <param name="dateTime">The DateTime to be tested.</param>
        /// <returns>The first day of the year.</returns>
        public static DateTime GetYearFirstDay(DateTime dateTime)
        {
            return new DateTime(dateTime.Year, 1, 1);
        }
        /// <summary>
        /// Get last day of the year of the input dateTime.
        /// </summary>
        /// <param name="dateTime">The DateTime to be tested.</param>
        /// <returns>The last day of the year.</returns>
        public static DateTime GetYearLastDay(DateTime dateTime)
        {
            // The result is 31 December at 00:00, not the end of that day.
            return GetYearFirstDay(dateTime).AddYears(1).AddDays(-1);
        }
        /// <summary>
        /// print a string like: 20091110T180652Z
        /// </summary>
        /// <param name="dateTime">The DateTime to be printed.</param>
        /// <returns>string in yyyyMMddTHHmmssZ</returns>
        public static string ToyyyyMMddTHHmmssZ(DateTime dateTime)
        {
            // The "Z" is written as a literal letter. The value is not converted to UTC first.
            return dateTime.ToString("yyyyMMddTHHmmssZ");
        }
        /// <summary>
        /// parse a string like: 20091110T180652Z
        /// </summary>
        /// <param name="t"></param>
        /// <returns>DateTime</returns>
        public static DateTime FromyyyyMMddTHHmmssZ(string t)
        {
            // The "Z" is matched literally and parsed with the invariant culture. The result's
            // Kind is not UTC.
            return DateTime.ParseExact(t, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
        }
    }
}
