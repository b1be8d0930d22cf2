using System;

namespace BRADEZA.SolviMex.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// True when the date is the last day of its month.
        /// </summary>
        public static bool IsLastDayInMonth(this DateTime date)
        {
            return date.Day == DateTime.DaysInMonth(date.Year, date.Month);
        }

        /// <summary>
        /// The same time of day on the last day of the date's month.
        /// </summary>
        public static DateTime LastDayOfMonth(this DateTime date)
        {
            return date.AddDays(DateTime.DaysInMonth(date.Year, date.Month) - date.Day);
        }

        /// <summary>
        /// The short date and the short time of the current culture, one space between them.
        /// </summary>
        public static string ToShortDateAndTimeString(this DateTime value)
        {
            return value.ToShortDateString() + " " + value.ToShortTimeString();
        }

        /// <summary>
        /// Seconds since 1970-01-01 00:00 UTC; a time that is not local counts as UTC.
        /// </summary>
        public static long ToUnixTimestamp(this DateTime value)
        {
            DateTime utc = value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value;
            return (long)(utc - DateTime.UnixEpoch).TotalSeconds;
        }
    }
}
