using System;
using System.Globalization;
using System.Text;

namespace BRADEZA.SolviMex.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Reads the text as a whole number (invariant culture); false when it is none.
        /// </summary>
        public static bool TryParse(this string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// The text without any of the given characters ("AA BB" without ' ' gives "AABB").
        /// </summary>
        public static string Remove(this string text, char[] characters)
        {
            return string.Concat(text.Split(characters));
        }

        /// <summary>
        /// The text as bytes, one byte a character (ISO-8859-1), as the devices' consoles read them.
        /// </summary>
        public static byte[] ToBytes(this string text)
        {
            return Encoding.Latin1.GetBytes(text ?? string.Empty);
        }

        /// <summary>
        /// Hex text ("68 0B 0B", "680B0B" or "68-0B-0B") as bytes; null when the text is no hex.
        /// </summary>
        public static byte[] ToByteArray(this string hex)
        {
            if (hex == null)
            {
                return null;
            }
            StringBuilder digits = new StringBuilder(hex.Length);
            foreach (char c in hex)
            {
                if (Uri.IsHexDigit(c))
                {
                    digits.Append(c);
                }
                else if (!char.IsWhiteSpace(c) && c != '-' && c != ':')
                {
                    return null;
                }
            }
            if (digits.Length % 2 != 0)
            {
                return null;
            }
            return Convert.FromHexString(digits.ToString());
        }

        /// <summary>
        /// Hex text as bytes, as <see cref="ToByteArray(string)"/>.
        /// </summary>
        public static byte[] HexToBytes(this string hex)
        {
            return hex.ToByteArray();
        }

        /// <summary>
        /// "1" or any other number but 0, and "true" in any case, are true; everything else is false.
        /// </summary>
        public static bool ToBoolean(this string text)
        {
            return text.ExtendedTryParseBool(out bool value) && value;
        }

        /// <summary>
        /// The width of the wider of the two texts, for a table column of values under a label (null counts as empty).
        /// </summary>
        public static int MaxLength(this string text, string other)
        {
            return Math.Max(text?.Length ?? 0, other?.Length ?? 0);
        }

        /// <summary>
        /// The first segment at the start of the text, from its first character up to and including the first
        /// terminator that is not released (an odd number of release characters before it releases it); empty
        /// when the text holds no complete segment.
        /// </summary>
        public static string SplitInSegments(this string text, char release, char terminator)
        {
            int released = 0;
            for (int i = 0; i < (text?.Length ?? 0); i++)
            {
                if (text[i] == terminator && released % 2 == 0)
                {
                    return text.Substring(0, i + 1);
                }
                released = text[i] == release ? released + 1 : 0;
            }
            return string.Empty;
        }

        /// <summary>
        /// The prefix length of a subnet mask ("255.255.255.0" gives 24): the number of its set bits.
        /// </summary>
        public static int SubnetToCIDR(this string subnetMask)
        {
            int bits = 0;
            foreach (byte part in System.Net.IPAddress.Parse(subnetMask).GetAddressBytes())
            {
                bits += System.Numerics.BitOperations.PopCount(part);
            }
            return bits;
        }

        /// <summary>
        /// Reads "true"/"false" in any case or a number (0 false, any other true); false when the
        /// text is neither.
        /// </summary>
        public static bool ExtendedTryParseBool(this string text, out bool value)
        {
            value = false;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            text = text.Trim();
            if (bool.TryParse(text, out value))
            {
                return true;
            }
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number))
            {
                value = number != 0;
                return true;
            }
            return false;
        }
    }
}
