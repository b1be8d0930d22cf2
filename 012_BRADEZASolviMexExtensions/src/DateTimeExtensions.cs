using System;

namespace BRADEZA.SolviMex.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The short date and the short time of the current culture, one space between them.
        /// </summary>
        public static string ToShortDateAndTimeString(this DateTime value)
        {
            return value.ToShortDateString() + " " + value.ToShortTimeString();
        }
    }
}
