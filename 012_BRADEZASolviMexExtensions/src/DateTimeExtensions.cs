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
        /// The time still needed for <paramref name="all"/> steps when <paramref name="done"/> of
        /// them took the time since <paramref name="start"/>; zero before the first step.
        /// </summary>
        public static TimeSpan EtaLeft(this DateTime start, int done, int all)
        {
            if (done <= 0)
            {
                return TimeSpan.Zero;
            }
            TimeSpan elapsed = DateTime.Now - start;
            return TimeSpan.FromTicks((long)(elapsed.Ticks * ((double)(all - done) / done)));
        }
    }
}
