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
        /// The time still needed for the bytes left, at the rate since <paramref name="start"/>; zero before
        /// the first byte.
        /// </summary>
        public static TimeSpan TimeLeftG(this DateTime start, long processed, long total, DateTime now)
        {
            return processed > 0 ? TimeSpan.FromTicks((long)((now - start).Ticks * ((double)(total - processed) / processed))) : TimeSpan.Zero;
        }

        /// <summary>
        /// Bytes per second since <paramref name="start"/>; zero when no time has passed.
        /// </summary>
        public static double CalculateTransferSpeed(this DateTime start, long processed, DateTime now)
        {
            double seconds = (now - start).TotalSeconds;
            return seconds > 0 ? processed / seconds : 0;
        }

        /// <summary>
        /// Seconds since 1970-01-01 00:00 UTC; a time that is not local counts as UTC.
        /// </summary>
        public static long ToUnixTimestamp(this DateTime value)
        {
            DateTime utc = value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value;
            return (long)(utc - DateTime.UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// The time still needed for <paramref name="all"/> steps when <paramref name="done"/> of
        /// them took the time since <paramref name="start"/>; zero before the first step.
        /// </summary>
        public static TimeSpan EtaLeft(this DateTime start, int done, int all)
        {
            return start.TimeLeftG(done, all, DateTime.Now);
        }
    }
}
