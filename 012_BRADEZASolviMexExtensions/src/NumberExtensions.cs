using System;
using System.Globalization;

namespace BRADEZA.SolviMex.Extensions
{
    public static class NumberExtensions
    {
        private static readonly string[] sizeUnits = { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// The byte count in the largest unit that keeps it at 1 or more ("200 MB", "1,5 KB").
        /// </summary>
        public static string ToFileSize(this long size, int decimals = 2)
        {
            double value = size;
            int unit = 0;
            while (Math.Abs(value) >= 1024 && unit < sizeUnits.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return string.Format(CultureInfo.CurrentCulture, "{0} {1}", Math.Round(value, decimals), sizeUnits[unit]);
        }
    }
}
