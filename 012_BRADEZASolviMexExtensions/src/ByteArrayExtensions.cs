using System;
using System.Text;
using System.Runtime.Serialization;
using System.Xml;

namespace BRADEZA.SolviMex.Extensions
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// The bytes as text, one character a byte (ISO-8859-1): the inverse of <see cref="StringExtensions.ToBytes"/>.
        /// </summary>
        public static string ToText(this byte[] data)
        {
            return data == null ? string.Empty : Encoding.Latin1.GetString(data);
        }

        /// <summary>
        /// The bytes as hex text, two digits a byte.
        /// </summary>
        /// <param name="reverse">Last byte first, as a little-endian number is read (manufacturer 43 04 gives "0443").</param>
        /// <param name="humanReadable">A space between the bytes ("68 0B 0B").</param>
        /// <param name="leadingZero">False drops the zeros in front of the first other digit ("0443" gives "443").</param>
        public static string ToHexString(this byte[] data, bool reverse = false, bool humanReadable = false, bool leadingZero = true)
        {
            if (data == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder(data.Length * 3);
            for (int i = 0; i < data.Length; i++)
            {
                if (humanReadable && i > 0)
                {
                    sb.Append(' ');
                }
                sb.Append(data[reverse ? data.Length - 1 - i : i].ToString("X2"));
            }
            string result = sb.ToString();
            if (!leadingZero && !humanReadable)
            {
                result = result.TrimStart('0');
                if (result.Length == 0 && data.Length > 0)
                {
                    result = "0";
                }
            }
            return result;
        }

        /// <summary>
        /// The byte as two hex digits.
        /// </summary>
        public static string ToHexString(this byte value, bool humanReadable = false)
        {
            return value.ToString("X2");
        }

        /// <summary>
        /// The value as eight hex digits ("0001E240").
        /// </summary>
        public static string ToHexString(this int value)
        {
            return value.ToString("X8");
        }

        /// <summary>
        /// The value as eight hex digits.
        /// </summary>
        public static string ToHexString(this uint value)
        {
            return value.ToString("X8");
        }

        /// <summary>
        /// A copy of <paramref name="length"/> items from <paramref name="start"/>; as many as there are
        /// when the array is shorter, and an empty array for a start outside of it.
        /// </summary>
        public static T[] GetSubArray<T>(this T[] data, int start, int length)
        {
            if (data == null || start < 0 || start >= data.Length || length <= 0)
            {
                return Array.Empty<T>();
            }
            length = Math.Min(length, data.Length - start);
            T[] result = new T[length];
            Array.Copy(data, start, result, 0, length);
            return result;
        }

        /// <summary>
        /// The bytes as an unsigned little-endian number (least significant byte first), as M-Bus sends integers.
        /// </summary>
        public static double ToDouble(this byte[] data)
        {
            double value = 0;
            for (int i = (data?.Length ?? 0) - 1; i >= 0; i--)
            {
                value = value * 256 + data[i];
            }
            return value;
        }

        /// <summary>
        /// The first two bytes as a little-endian number; missing bytes count as 0.
        /// </summary>
        public static short ToShort(this byte[] data)
        {
            return (short)data.GetSubArray(0, 2).ToDouble();
        }

        /// <summary>
        /// The first four bytes as a little-endian number; missing bytes count as 0.
        /// </summary>
        public static int ToInt(this byte[] data)
        {
            return (int)(uint)data.GetSubArray(0, 4).ToDouble();
        }

        /// <summary>
        /// True when both arrays hold the same bytes (two nulls are equal).
        /// </summary>
        public static bool ByteArrayCompare(this byte[] data, byte[] other)
        {
            if (data == null || other == null)
            {
                return data == other;
            }
            return data.AsSpan().SequenceEqual(other);
        }

        /// <summary>
        /// A titled hex dump: the title and the byte count, then 16 bytes a line.
        /// </summary>
        public static string FormatBytes(this byte[] data, string title)
        {
            data ??= Array.Empty<byte>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("{0} ({1} Byte):", title, data.Length));
            for (int i = 0; i < data.Length; i += 16)
            {
                sb.AppendLine(data.GetSubArray(i, 16).ToHexString(false, true));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Index of the first occurrence of <paramref name="pattern"/> in the data; -1 when there is none.
        /// </summary>
        public static int PatternFirst(this byte[] data, byte[] pattern)
        {
            return data == null || pattern == null || pattern.Length == 0 ? -1 : data.AsSpan().IndexOf(pattern);
        }

        /// <summary>
        /// The packed BCD byte as a number (0x12 gives 12).
        /// </summary>
        public static int BcdToInt(this byte value)
        {
            return (value >> 4) * 10 + (value & 0x0F);
        }

        /// <summary>
        /// The packed BCD bytes as a number; <paramref name="littleEndian"/> reads the last byte as the
        /// most significant (78 56 34 12 gives 12345678), else the first (12 34 56 78 gives 12345678).
        /// </summary>
        public static int BcdToInt(this byte[] data, bool littleEndian)
        {
            int value = 0;
            for (int i = 0; i < data.Length; i++)
            {
                value = value * 100 + data[littleEndian ? data.Length - 1 - i : i].BcdToInt();
            }
            return value;
        }

        /// <summary>
        /// The object that <see cref="CollectionExtensions.FormatBinary{T}"/> wrote; the default for
        /// no bytes.
        /// </summary>
        public static T FormatBinaryToObject<T>(this byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return default;
            }
            using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(data, XmlDictionaryReaderQuotas.Max))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }
    }
}
