using System.Collections;
using System.Linq;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols;

/// <summary>
/// Extension class for all library helpermethods
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Convert binary bitarray to int
    /// </summary>
    /// <param name="binary">Byte to convert</param>
    /// <param name="length">number of bits to convert</param>
    /// <returns>converted bytes to unsigned integer</returns>
    public static int ToNumeral(BitArray binary, int length)
    {
        // Bit 0 of the BitArray becomes the most significant of the length bits. Example: length 3
        // with bits [true,false,false] gives 4.
        var result = 0;

        for (var i = 0; i < length; i++)
        {
            if (binary[i])
                result |= 1 << (length - 1 - i);
        }

        return result;
    }

    /// <summary>
    /// Convert byte array into BDC unsigned long
    /// </summary>
    /// <returns>unsigned long number</returns>
    internal static ulong ConvertBCDToUInt(this byte[] bytes)
    {
        var result = 0UL;

        // Each byte holds two BCD digits with the high nibble first, and the first byte is the
        // most significant. Example: {0x12,0x34} gives 1234.
        foreach (var val in bytes)
        {
            result = result * 100 + 10 * (ulong) (val >> 4);
            result += (ulong) (val & 0x0f);
        }

        return result;
    }

    /// <summary>
    /// Convert byte array into unsigned long
    /// </summary>
    /// <returns>unsigned long number</returns>
    internal static long ConvertByteArrayToInt64(this byte[] array)
    {
        long sum = 0;

        // The last byte is the most significant. Starting from -1 fills the upper bits with ones,
        // which sign-extends a negative value. Example: {0xFF,0xFF} gives -1, and {0x34,0x12}
        // gives 0x1234.
        if (array[array.Length - 1] >= 128)
            sum = -1;

        for (var index = array.Length - 1; index >= 0; index--)
            sum = (sum << 8) + array[index];

        return sum;
    }

    /// <summary>
    /// Convert byte array into unsigned long
    /// </summary>
    /// <returns>unsigned long number</returns>
    internal static ulong ConvertByteArrayToUInt(this byte[] array)
    {
        ulong sum = 0;

        // Little-endian: byte i is shifted by 8*i bits. Example: {0x34,0x12} gives 0x1234.
        for (var index = 0; index < array.Length; index++)
            sum += (ulong) array[index] << (index * 8);

        return sum;
    }

    /// <summary>
    /// Convert byte date into datetime object (UInt32)x
    /// </summary>
    /// <param name="dateTimeBytes"></param>
    /// <returns>datetime object</returns>
    internal static System.DateTime ConvertByteToDateTime(this byte[] dateTimeBytes)
    {
        // Reads the first four bytes as Int32 in machine byte order and treats them as seconds
        // after 1970-01-01.
        var t = System.BitConverter.ToInt32(dateTimeBytes, 0);

        System.DateTime dt = new (1970, 1, 1, 0, 0, 0, 0);
        dt = dt.AddSeconds(t);
        return dt;
    }

    #region Helper function's for decoding dif/vif and vife according to spec p.59ff

    /// <summary>
    /// Extension method to decode bcd2
    /// </summary>
    /// <param name="insertByte">a two byte insertByte input</param>
    /// <param name="isLSB">true = lsb first, false msb first</param>
    /// <returns>interpreted long value based on bcd2</returns>
    internal static long DecodingTypeA(this byte[] insertByte, bool isLSB)
    {
        var insertBytes = insertByte;
        long data = 0;

        // LSB-first input is reversed so the most significant BCD pair is processed first.
        // Example: {0x78,0x56,0x34,0x12} with isLSB gives 12345678.
        if (isLSB)
            insertBytes = insertBytes.Reverse().ToArray();

        // An F in the most significant digit is the minus sign. Example: {0x50,0xF1} with isLSB
        // gives -150.
        var isNegative = insertBytes.Length > 0 && insertBytes[0] >> 4 == 0x0F;
        if (isNegative)
            insertBytes = new[] { (byte)(insertBytes[0] & 0x0F) }.Concat(insertBytes.Skip(1)).ToArray();

        foreach (var val in insertBytes)
        {
            data *= 100;
            data += 10 * (val >> 4);
            data += val & 0x0f;
        }

        return isNegative ? -data : data;
    }

    /// <summary>
    /// Extension method to decode b0
    /// </summary>
    /// <param name="array">one byte array input</param>
    /// <returns>interpreted value based on b0</returns>
    internal static int DecodingTypeB(this byte[] array)
    {
        var data = 0;

        // An empty array returns -1.
        if (array.Length == 0)
            return -1;

        // The sign comes from bit 7 of the last byte, which is the most significant because bytes
        // are read from the end. When it is set, every byte is inverted before it is accumulated
        // and the two's complement is finished at the end (value = -value - 1).
        var isNegative = System.Convert.ToBoolean(array[array.Length - 1] & 0x80);

        for (var index = array.Length; index > 0; index--)
        {
            if (isNegative)
                data = (data << 8) + (array[index - 1] ^ 0xff);
            else
                data = (data << 8) + array[index - 1];
        }

        return isNegative ? -data - 1 : data;
    }

    /// <summary>
    /// Extension method to decode b0
    /// </summary>
    /// <param name="array">one byte array input</param>
    /// <returns>interpreted value based on b0</returns>
    internal static long DecodingTypeBLong(this byte[] array, int size)
    {
        long data = 0;

        // Returns 0 when size is below 1 or the array is empty. Otherwise exactly size bytes are
        // read, from index size-1 down to 0.
        if (size < 1 || array.Length < (size - 1) || array.Length == 0)
            return data; //invalid passed-length-parameter

        var isNegative = System.Convert.ToBoolean(array[size - 1] & 0x80);

        for (var dataIndex = size; dataIndex > 0; dataIndex--)
        {
            if (isNegative)
                data = (data << 8) + (array[dataIndex - 1] ^ 0xff);
            else
                data = (data << 8) + array[dataIndex - 1];
        }

        return isNegative ? -data - 1 : data;
    }

    /// <summary>
    /// Extension method to decode b1
    /// </summary>
    /// <param name="array">one byte array input</param>
    /// <returns>interpreted value based on b1</returns>
    internal static int DecodingTypeC(this byte[] array)
    {
        return array[0] & 0xff;
    }

    /// <summary>
    /// Extension method to decode b2
    /// </summary>
    /// <param name="array">one byte array input</param>
    /// <returns>interpreted value based on b2</returns>
    internal static bool DecodingTypeD(this byte[] array)
    {
        return (array[0] & 0x01) > 0;
    }

    /// <summary>
    /// Extension method to decode b3
    /// </summary>
    /// <param name="array">one byte array input</param>
    /// <returns>interpreted value based on b3</returns>
    internal static bool DecodingTypeE(this byte[] array)
    {
        return (array[0] & 0x01) > 0;
    }

    /// <summary>
    /// Extension method to decode typef
    /// </summary>
    /// <param name="array">four byte array input</param>
    /// <returns>interpreted datetime object based on typef</returns>
    internal static System.DateTime DecodingTypeF(this byte[] array)
    {
        var sec = 0;
        var min = 0;
        var hour = 0;
        var day = 0;
        var month = 0;
        var year = 0;

        // Type F layout: minute is the low 6 bits of byte 0, hour the low 5 bits of byte 1, day
        // the low 5 bits of byte 2, and month the low 4 bits of byte 3. The 7-bit year takes its
        // low 3 bits from the top of byte 2 and its upper 4 bits from the top of byte 3.
        min = array[0] & 0x3F;
        hour = array[1] & 0x1f;
        day = array[2] & 0x1f;
        month = array[3] & 0x0f;
        // Example: byte 2 = 0x2F and byte 3 = 0x31 give day 15, month 1, and year 1 | 24 = 25.
        year = ((array[2] & 0xe0) >> 5) | ((array[3] & 0xF0) >> 1);
        // Two-digit year pivot: 0-79 map to 2000-2079 and 80-127 map to 1980-2027.
        year += year < 80 ? 2000 : 1900;

        // An out-of-range field returns default(DateTime) (0001-01-01) instead of letting the
        // DateTime constructor throw.
        if (year == 0 ||
            !month.IsWithin(1, 12) ||
            !day.IsWithin(1, 31) ||
            !hour.IsWithin(0, 23) ||
            !min.IsWithin(0, 59) ||
            !sec.IsWithin(0, 59))
        {
            return new System.DateTime();
        }

        return new System.DateTime(year, month, day, hour, min, sec);
    }

    /// <summary>
    /// Extension method to decode typeg
    /// </summary>
    /// <param name="array">two byte array input</param>
    /// <returns>interpreted datetime object based on typeg</returns>
    internal static System.DateTime DecodingTypeG(this byte[] array)
    {
        var sec = 0;
        var min = 0;
        var hour = 0;
        var day = 0;
        var month = 0;
        var year = 0;

        // Type G uses the same day, month and split-year packing as bytes 2 and 3 of type F, with
        // no time of day.
        day = array[0] & 0x1f;
        month = array[1] & 0x0f;
        year = ((array[0] & 0xe0) >> 5) | ((array[1] & 0xF0) >> 1);
        year += year < 80 ? 2000 : 1900;

        if (year == 0 ||
            !month.IsWithin(1, 12) ||
            !day.IsWithin(1, 31) ||
            !hour.IsWithin(0, 23) ||
            !min.IsWithin(0, 59) ||
            !sec.IsWithin(0, 59))
        {
            return new System.DateTime();
        }

        return new System.DateTime(year, month, day, hour, min, sec);
    }

    /// <summary>
    /// Extension method to encode typeg
    /// </summary>
    /// <param name="dateTime">dateTime information to encode for typeg</param>
    /// <returns>two byte array</returns>
    internal static byte[] EncodingTypeG(this System.DateTime dateTime)
    {
        var array = new byte[2];

        _ = dateTime.Second;
        _ = dateTime.Minute;
        _ = dateTime.Hour;
        var day = dateTime.Day;
        var month = dateTime.Month;
        var year = dateTime.Year;

        // Keeps only the last two digits of the year, for example 2025 becomes 25.
        while (year >= 100)
            year -= 100;

        // The low 3 year bits go into bits 5-7 of the day byte. The cast to byte drops the higher
        // year bits, for example 25<<5 = 0x320 keeps 0x20.
        array[0] = (byte) (day | (year << 5));

        // 120 masks year bits 3-6, which are shifted into the high nibble of the month byte. Year
        // 25 gives 3, so the month byte is month|0x30, which DecodingTypeG reads back as 1|24 =
        // 25.
        year &= 120;
        year >>= 3;

        array[1] = (byte) (month | (year << 4));

        return array;
    }

    /// <summary>
    /// Extension method to decode typeh
    /// </summary>
    /// <param name="array">four byte array input</param>
    /// <returns>interpreted single float value based on typeh</returns>
    internal static float DecodingTypeH(this byte[] array)
    {
        var binaryInput = 0;

        if (array is not null)
        {
            // Assembles four bytes little-endian into one 32-bit pattern.
            for (var index = 4; index > 0; index--)
                binaryInput = (binaryInput << 8) + array[index - 1];

            int sign;
            if ((binaryInput >> 31) == 0)
                sign = 1;
            else
                sign = -1;

            // The exponent field is bits 23-30 with a bias of 127.
            var power = ((binaryInput & 0x7F800000) >> 23) - 127;

            var mantissa = binaryInput & 0x7fffff;

            // The implicit leading 1 is added only for normal exponents, not when the exponent
            // field is all zeros or all ones.
            if (power != -127 && power != 128)
                mantissa = mantissa | 0x800000;

            // Value = sign * mantissa * 2^(power-23). Example: pattern 0x3F800000 gives power 0
            // and mantissa 0x800000, which is 1.0.
            return (float) (sign * System.Math.Pow(2, -23 + power) * mantissa);
        }

        // A null array returns -1.
        return -1;
    }

    /// <summary>
    /// Extension method to decode typei
    /// </summary>
    /// <param name="array">six byte array input</param>
    /// <returns>interpreted datetime object based on typei</returns>
    internal static System.DateTime DecodingTypeI(this byte[] array)
    {
        var sec = 0;
        var min = 0;
        var hour = 0;
        var day = 0;
        var month = 0;
        var year = 0;

        sec = array[0] & 0x3f;
        min = array[1] & 0x3f;
        hour = array[2] & 0x1f;
        day = array[3] & 0x1f;
        month = array[4] & 0x0f;
        year = ((array[3] & 0xe0) >> 5) | ((array[4] & 0xf0) >> 1);
        year += year < 80 ? 2000 : 1900;

        var weekday = (array[2] & 0xe0) >> 5;

        var invalid = (array[0] & 0x40) > 0;
        var summerTime = (array[1] & 0x40) > 0;
        var lessMinuteAccuracy = (array[1] & 0x80) < 1;

        var trminationBits = array[5] & 0xc0;

        // Range checks run only when bit 7 of byte 1 is clear. GetDateTime calls this method only
        // in that case.
        if (lessMinuteAccuracy)
        {
            if (!weekday.IsWithin(0, 7) ||
                year == 0 ||
                !month.IsWithin(1, 12) ||
                !day.IsWithin(0, 31) ||
                !hour.IsWithin(0, 23) ||
                !min.IsWithin(0, 59) ||
                !sec.IsWithin(0, 59))
            {
                return new System.DateTime();
            }
        }

        // Can throw ArgumentOutOfRangeException, for example for day 0, which the range check
        // above accepts. GetDateTime catches it.
        System.DateTime result = new (year, month, day, hour, min, sec);

        if ((int) result.DayOfWeek == weekday || weekday == 0)
        {
            if (invalid)
            {
                if (summerTime)
                    result.AddHours(trminationBits);
                else
                    result.AddHours(-trminationBits);
            }
        }

        return result;
    }

    /// <summary>
    /// Extension method to decode typej
    /// </summary>
    /// <param name="array">three byte array input</param>
    /// <returns>interpreted datetime object based on typej</returns>
    internal static System.DateTime DecodingTypeJ(this byte[] array)
    {
        var sec = 0;
        var min = 0;
        var hour = 0;

        sec = array[0] & 0x3f;
        min = array[1] & 0x3f;
        hour = array[2] & 0x1f;

        if (!hour.IsWithin(0, 23) ||
            !min.IsWithin(0, 59) ||
            !sec.IsWithin(0, 59))
        {
            return System.DateTime.MinValue;
        }

        // A time of day alone, placed on the date 1970-01-01.
        System.DateTime result = new (1970, 1, 1, hour, min, sec);

        return result;
    }

    /// <summary>
    /// Extension method to decode datetimes byte to obis denormalized
    /// </summary>
    /// <param name="array">One ore more unsigned integer objects</param>
    /// <param name="readBeginn">datetime returned when the bytes can not be decoded</param>
    /// <returns>datetime object base on seconds</returns>
    internal static System.DateTime GetDateTime(this byte[] array, System.DateTime readBeginn)
    {
        var retTime = readBeginn;

        try
        {
            // The byte count selects the format: 2 is type G, 3 is type J, 4 is type F, 6 is type
            // I. Any other length gives DateTime.MinValue.
            switch (array.Length)
            {
                case 2:
                    retTime = DecodingTypeG(array);
                    break;

                case 3:
                    retTime = DecodingTypeJ(array);
                    break;

                case 4:
                    // If bit 7 of byte 0 is set, the value stays readBeginn.
                    if ((array[0] & 0x80) == 0)
                        retTime = DecodingTypeF(array);
                    break;

                case 6:
                    if ((array[1] & 0x80) == 0)
                        retTime = DecodingTypeI(array);
                    break;

                default:
                    retTime = System.DateTime.MinValue;
                    break;
            }
        }
        catch (System.ArgumentOutOfRangeException)
        {
            // The failed assignment never happened, so readBeginn (or an earlier decoded value) is
            // returned.
            return retTime;
        }
        catch (System.ArgumentNullException)
        {
            return retTime;
        }

        return retTime;
    }

    #endregion
}
