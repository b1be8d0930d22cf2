using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols;
#pragma warning disable CS8631

/// <summary>
/// Library function class as repository for common reusable methodes
/// </summary>
public static class LibraryFunctions
{
    #region Checksum functions

    /// <summary>
    /// Function to calculate checksum based on given byte array
    /// </summary>
    /// <param name="checkSumData">byte array to calculate checksum</param>
    /// <returns>calculated checksum</returns>
    public static byte CalculateChecksum(byte[] checkSumData)
    {
        // Byte arithmetic wraps, so the result is the sum of all bytes modulo 256.
        byte retVal = 0x00;

        for (int index = 0; index < checkSumData.Count(); index++)
            retVal = (byte) (retVal + checkSumData[index]);

        return (byte) (retVal & 0xff);
    }

    /// <summary>
    /// Function to calculate checksum on a given index position
    /// </summary>
    /// <param name="checkSumData">byte array to calculate checksum</param>
    /// <param name="start">start position to calculate checksum"/></param>
    /// <returns>calculated checksum</returns>
    public static int CalculateChecksum(byte[] checkSumData, int start)
    {
        // Sums bytes from start up to, but not including, the last two, which are the checksum and
        // the stop byte. Example: 10 5B 01 5C 16 with start 1 gives 0x5B+0x01 = 0x5C. If start
        // lies past that range, the method returns -1.
        if (start > checkSumData.Length - 2)
            return -1;

        var result = 0;

        for (var index = start; index < checkSumData.Length - 2; index++)
            result += checkSumData[index];

        return result & 0xff;
    }
    /// <summary>
    /// Function to calculate CRC Ckecksum as defined in DIN EN 13757. Frame-Type D
    /// </summary>
    /// <param name="checkSumData">whole byte array of the frame</param>
    /// <param name="start">start position = 10</param>
    /// <param name="polynom">default value is ZERO as the polynom has a standard value</param>
    /// <returns>16bit Checksum</returns>
    public static ushort CalculateChecksum13757(byte[] checkSumData, int start, ushort polynom = 0)
    {
        if (start > checkSumData.Length - 2)
            return 0;

        // MSB-first CRC with initial value 0. Callers supply the generator polynomial, or zero for the standard one.
        if (polynom == 0)
            polynom = 0x3D65;
        ushort crc = 0x0000;
        for (var index = start; index < checkSumData.Length; index++)
        {
            var incomingByte = checkSumData[index];
            for (var i = 0; i < 8; i++)
            {
                // Moves the top CRC bit (bit 15) to bit 7 and compares it with the top bit of the
                // incoming byte. When they differ, the shifted CRC is XORed with the polynomial.
                if (System.Convert.ToBoolean(((crc & 0x8000) >> 8) ^ (incomingByte & 0x80)))
                    crc = (ushort) ((crc << 1) ^ polynom);
                else
                    crc = (ushort) (crc << 1);
                incomingByte <<= 1;
            }
        }

        return crc;
    }

    /// <summary>
    /// Checkchecksum for given mbus frame
    /// </summary>
    /// <param name="checkSumData">Byte array of mbus frame</param>
    /// <param name="frame">Mbus frame format</param>
    /// <returns>true of false for valid mbus checksum</returns>
    public static bool CheckCheckSum(byte[] checkSumData, MBusFrame frame)
    {
        int checkSum = 0;

        if (checkSumData.Length >= 1)
        {
            switch (frame)
            {
                // A single-character frame carries no checksum, so it is always accepted.
                case MBusFrame.Single:
                    return true;
                case MBusFrame.Short:
                    {
                        // A short frame is summed from index 1, after its start byte. Other frames
                        // are summed from index 4, after four header bytes.
                        checkSum = LibraryFunctions.CalculateChecksum(checkSumData, 1);

                        return checkSumData.Any() &&
                               checkSum == checkSumData[checkSumData.Length - 2];
                    }

                default:
                    {
                        checkSum = LibraryFunctions.CalculateChecksum(checkSumData, 4);

                        return checkSumData.Any() &&
                               checkSum == checkSumData[checkSumData.Length - 2];
                    }
            }
        }

        return false;
    }

    #endregion

    #region DateTime functions

    /// <summary>
    /// Function to convert a system.DateTime into XDate Format
    /// </summary>
    /// <param name="time">DateTime object to convert</param>
    /// <returns>Format of byte[] with length 4</returns>
    public static byte[] ConvertDateTimeToByte(System.DateTime time)
    {
        // Converted to UTC first. The four bytes (minute, hour, day, month) use the type F
        // packing, with the year split the same way as in EncodingTypeG.
        time = time.ToUniversalTime();
        _ = time.Second;
        var min = (byte) time.Minute;
        var hour = (byte) time.Hour;
        var day = (byte) time.Day;
        var month = (byte) time.Month;
        var year = time.Year;
        while (year >= 100)
            year -= 100;

        day = (byte) (day | (year << 5));

        year &= 120;
        year >>= 3;

        month = (byte) (month | (year << 4));

        var arrayList = new ArrayList { min, hour, day, month };
        return (byte[]) arrayList.ToArray(typeof(byte));
    }

    #endregion

    #region Conversion functions

    /// <summary>
    /// Convert hex manufacturer bytes into string
    /// </summary>
    /// <param name="hexValue">Byte Array</param>
    /// <returns>converted string</returns>
    public static string ConvertHexToManufacturer(byte[] hexValue)
    {
        var result = hexValue.ToHexString(true, true, false);
        var productionId = string.Empty;
        var char1 = new char[3];

        try
        {
            if (!string.IsNullOrEmpty(result))
            {
                result = result.Replace(" ", "");
                int done = 0;
                if (int.TryParse(result, NumberStyles.HexNumber, null, out done))
                {
                    // A 15-bit manufacturer value holds three 5-bit letters, most significant
                    // first, and +64 maps 1 to 'A'. Example: 0x0442 gives 1, 2, 2, which is "ABB".
                    // If the hex text does not parse, the result is an empty string.
                    char1[0] = (char) ((done >> 10 & 31) + 64);
                    char1[1] = (char) ((done >> 5 & 31) + 64);
                    char1[2] = (char) ((done & 31) + 64);

                    productionId += char1[0].ToString();
                    productionId += char1[1].ToString();
                    productionId += char1[2].ToString();
                }
            }

            return productionId.ToString();
        }
        finally
        {
#pragma warning disable CS8625
            char1 = null;
#pragma warning disable CS8625
            productionId = null;
        }
    }

    /// <summary>
    /// Convert manufacturer code into byte array
    /// </summary>
    /// <param name="manufacturer">3-Letter-Production-ID</param>
    /// <returns>converted manufacturer into hexadecimal value</returns>
    public static string ConvertManufacturerToHex(string manufacturer)
    {
        // The inverse of ConvertHexToManufacturer: each letter minus 64 is one base-32 digit.
        // Example: "ABB" gives 1*1024 + 2*32 + 2 = 0x442, formatted as "442". Null or empty input
        // gives "FFFF".
        if (string.IsNullOrEmpty(manufacturer))
            return "FFFF";

        var int1 = 0;
        for (int index = 0; index <= manufacturer.Length - 1; ++index)
            int1 += ((int) manufacturer[index] - 64) * (int) System.Math.Pow(32.0, (double) (manufacturer.Length - 1 - index));

        return int1.ToString("X2");
    }

    /// <summary>
    /// Convert manufacturer code into byte array
    /// </summary>
    /// <param name="manufacturer">3-Letter-Production-ID</param>
    /// <returns>byte[] with two elements</returns>
    public static byte[] ConvertManufacturerToBytes(string manufacturer)
    {
        var retVal = new byte[0];

        if (string.IsNullOrEmpty(manufacturer))
        {
            manufacturer = "FFFF";
            retVal = manufacturer.ToByteArray().GetSubArray(0, 2);
        }
        else
        {
            var int1 = 0;
            for (int index = 0; index <= manufacturer.Length - 1; ++index)
                int1 += ((int) manufacturer[index] - 64) * (int) System.Math.Pow(32.0, (double) (manufacturer.Length - 1 - index));

            retVal = int1.ToByteArray(true).GetSubArray(0, 2);
        }

        return retVal;
    }

    #endregion

    #region Fixed WMbus header function

    /// <summary>
    /// Function to handel multiple Header and omit broken Header
    /// </summary>
    /// <param name="start">start byte to calculate checksum</param>
    /// <param name="actualBytes">byte to calculate checksum</param>
    /// <returns>full byte[] with Headerbytes</returns>
    public static byte[] GetBytesForChecksum(byte start, List<byte> actualBytes)
    {
        // Keeps the bytes that come after the last occurrence of start, by their position in the list.
        return actualBytes.Skip(actualBytes.LastIndexOf(start) + 1).ToArray();
    }
    #endregion

    #region Framelength functions

    /// <summary>
    /// Calculate the framelength based on user data
    /// </summary>
    /// <param name="userData">number of byte in user data</param>
    /// <returns>Framelength including start stop and checksum</returns>
    public static int GetFrameLength(int userData)
    {
        return userData.ToHex() + 3; // 3 = Sarstybyte, Länge Byte, Längbyte, Start Byte, Checksum, Stopbyte
    }

    #endregion

    /// <summary>
    /// Function to interpret var data
    /// </summary>
    /// <param name="varData">unconvert variable data array</param>
    /// <returns>converted bytes as ascii string</returns>
    public static string InterpretVarData(byte[] varData)
    {
        var varDataReverse = new byte[0];
        string convert = string.Empty;

        try
        {
            // The characters are stored last-first, so the bytes are reversed before mapping each
            // one to a char. Example: {0x42,0x41} gives "AB".
            varDataReverse = (from b in varData select b).Reverse().ToArray();

            for (var index = 0; index < varDataReverse.Length; index++)
                convert += ((char) varDataReverse[index]).ToString();

            return convert;
        }
        finally
        {
            varDataReverse = new byte[0];
#pragma warning disable CS8625
            varDataReverse = null;
        }
    }

    /// <summary>
    /// Function to get formated manufacturer information
    /// </summary>
    /// <param name="data">binary manufacturer information</param>
    /// <returns>decode manufacturer as string</returns>
    internal static string GetManufacturerDescription(byte[] data)
    {
        return LibraryFunctions.ConvertHexToManufacturer(data);
    }

    /// <summary>
    /// Function to get formated medium information
    /// </summary>
    /// <param name="data">binary medium information</param>
    /// <returns>decode medium as string</returns>
    internal static string GetMediumDescription(byte data)
    {
        var mediumList = Enum.GetValues(typeof(VariableDataMediums)).Cast<VariableDataMediums>().ToList();
        var retVal = mediumList.Where(i => (byte) i == data);

        try
        {
            if (retVal.Any())
            {
                return $"{data} - {GetDescription(data)}";
            }

            // A medium byte that is not in VariableDataMediums keeps its number but takes the
            // description of 0x0F.
            return string.Format("{0} - {1}", (int) data, GetDescription(0x0F));
        }
        finally
        {
            mediumList.Clear();
#pragma warning disable CS8625
            mediumList = null;
            retVal = null;
        }
    }

    /// <summary>
    /// Function to decode byte into description
    /// </summary>
    /// <param name="data">byte to decode</param>
    /// <returns>formated string according attribute description</returns>
    private static string GetDescription(byte data)
    {
        var mediumList = Enum.GetValues(typeof(VariableDataMediums)).Cast<VariableDataMediums>().ToList();
        var retVal = mediumList.Where(i => (byte) i == data);

        try
        {
            // First() throws if no enum value matches the byte.
            return retVal.First().GetEnumDescription();
        }
        finally
        {
            mediumList.Clear();
#pragma warning disable CS8625
            mediumList = null;
            retVal = null;
        }
    }

    /// <summary>
    /// Get meter identification number from byte array
    /// </summary>
    /// <param name="data">4 byte array from data member</param>
    /// <returns>active meter identification number</returns>
    internal static int GetIdentificationNumber(byte[] data)
    {
        if (data is null)
            return 0;

        // Only a 4-byte array is decoded, as 8 BCD digits with the least significant byte first,
        // so the result fits in int (at most 99999999). Any other length gives 0.
        if (data.Length == 4)
            return (int) data.DecodingTypeA(true);

        return 0;
    }

    /// <summary>
    /// Function to get Signature
    /// </summary>
    /// <param name="data">byte data to decode</param>
    /// <returns>signature</returns>
    internal static int GetSignature(byte[] data)
    {
        return data.DecodingTypeB();
    }
}
