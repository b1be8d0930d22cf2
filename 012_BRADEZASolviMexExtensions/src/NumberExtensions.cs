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

        /// <summary>
        /// True when the value lies between <paramref name="min"/> and <paramref name="max"/>, both included.
        /// </summary>
        public static bool IsWithin(this int value, int min, int max)
        {
            return value >= min && value <= max;
        }

        /// <summary>
        /// The value's four bytes; <paramref name="littleEndian"/> puts the least significant byte first
        /// (0x0443 gives 43 04 00 00), as M-Bus frames carry numbers.
        /// </summary>
        public static byte[] ToByteArray(this int value, bool littleEndian)
        {
            return value.ToByteArray(4, littleEndian);
        }

        /// <summary>
        /// The value's <paramref name="length"/> low bytes, least significant first when <paramref name="littleEndian"/>.
        /// </summary>
        public static byte[] ToByteArray(this int value, int length, bool littleEndian)
        {
            byte[] result = new byte[length];
            for (int i = 0; i < length; i++)
            {
                result[littleEndian ? i : length - 1 - i] = (byte)(value >> (8 * i));
            }
            return result;
        }

        /// <summary>
        /// The decimal digits of the value read as hex digits (12 gives 0x12).
        /// </summary>
        public static int ToHex(this int value)
        {
            return int.Parse(value.ToString(CultureInfo.InvariantCulture), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Bytes per second as a file size per second ("12,5 MB/s").
        /// </summary>
        public static string ToTransferSpeed(this double bytesPerSecond)
        {
            return ((long)bytesPerSecond).ToFileSize() + "/s";
        }

        /// <summary>
        /// The share of <paramref name="all"/> that the value is, in percent (0 when all is 0).
        /// </summary>
        public static double CalcProgressBarPercentage(this int value, int all)
        {
            return all == 0 ? 0 : value * 100.0 / all;
        }
    }
}
