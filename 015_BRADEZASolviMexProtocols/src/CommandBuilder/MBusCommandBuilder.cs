using System;
using System.Collections.Generic;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols.CommandBuilder
{
    /// <summary>
    /// Builds the frames a master sends on the wired M-Bus: short frames (10 C A CS 16) and the
    /// selection of a slave by its secondary address (68 0B 0B 68 53 FD 52 ID M M V T CS 16).
    /// </summary>
    public class MBusCommandBuilder : IDisposable
    {
        /// <summary>
        /// Wildcard byte of a secondary address: any value matches.
        /// </summary>
        private const byte Wildcard = 0xFF;

        /// <summary>
        /// Short frame with control field <paramref name="c"/> to the primary address <paramref name="addr"/>.
        /// </summary>
        public byte[] CreateShortFrame(byte c, byte addr)
        {
            return BuildShortFrame(c, addr);
        }

        /// <summary>
        /// SND_NKE (initialisation of the slave) to the primary address, e.g. 254 gives 10 40 FE 3E 16.
        /// </summary>
        public static byte[] CreateSnd_Nke(int addr)
        {
            return BuildShortFrame((byte)ControlFieldFunctions.SndNke, (byte)addr);
        }

        /// <summary>
        /// Selects the slave with the secondary address bytes as they stand in the frame
        /// (identification number, manufacturer, version, medium); missing bytes are wildcards.
        /// </summary>
        public byte[] CreateSlaveSelect(byte[] secAddr)
        {
            List<byte> frame = new List<byte> { (byte)FixedBytes.Start, 0x0B, 0x0B, (byte)FixedBytes.Start, (byte)ControlFieldFunctions.SndUDLong, 0xFD, (byte)ControlInformationField.SelectSlaveM1 };
            for (int i = 0; i < 8; i++)
            {
                frame.Add(secAddr != null && i < secAddr.Length ? secAddr[i] : Wildcard);
            }
            frame.Add(0x00);
            frame.Add((byte)FixedBytes.Stop);
            byte[] result = frame.ToArray();
            result[result.Length - 2] = (byte)LibraryFunctions.CalculateChecksum(result, 4);
            return result;
        }

        /// <summary>
        /// Selects the slave with the identification number <paramref name="secAddr"/> (8 decimal digits)
        /// and the manufacturer code; an empty manufacturer, version and medium are wildcards.
        /// </summary>
        public byte[] CreateSlaveSelect(int secAddr, string manufacturer)
        {
            List<byte> address = new List<byte>(secAddr.ToString("D8").ToByteArray().GetSubArray(0, 4));
            address.Reverse();
            address.AddRange(string.IsNullOrEmpty(manufacturer) ? new[] { Wildcard, Wildcard } : LibraryFunctions.ConvertManufacturerToBytes(manufacturer));
            return CreateSlaveSelect(address.ToArray());
        }

        private static byte[] BuildShortFrame(byte c, byte addr)
        {
            return new byte[] { (byte)FixedBytes.StartShort, c, addr, (byte)(c + addr), (byte)FixedBytes.Stop };
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
