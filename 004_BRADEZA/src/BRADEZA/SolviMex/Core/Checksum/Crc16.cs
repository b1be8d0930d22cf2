namespace BRADEZA.SolviMex.Core.Checksum
{
    /// <summary>
    /// CRC-16 with start value 0, table driven. The constant of the mode is the polynomial:
    /// bit-reversed (processed from the lowest bit) for <see cref="Crc16Mode.Standard"/>, its
    /// aliases and <see cref="Crc16Mode.CcittKermit"/>, as written for <see cref="Crc16Mode.Ccitt"/>.
    /// </summary>
    public class Crc16
    {
        private readonly ushort[] table = new ushort[256];
        private readonly bool reflected;

        public Crc16(Crc16Mode mode)
        {
            ushort polynomial = (ushort)mode;
            reflected = mode != Crc16Mode.Ccitt;
            for (int i = 0; i < table.Length; i++)
            {
                ushort value = reflected ? (ushort)i : (ushort)(i << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    if (reflected)
                    {
                        value = (value & 1) != 0 ? (ushort)((value >> 1) ^ polynomial) : (ushort)(value >> 1);
                    }
                    else
                    {
                        value = (value & 0x8000) != 0 ? (ushort)((value << 1) ^ polynomial) : (ushort)(value << 1);
                    }
                }
                table[i] = value;
            }
        }

        /// <summary>
        /// The checksum of the first <paramref name="length"/> bytes.
        /// </summary>
        public ushort ComputeChecksum(byte[] bytes, int length)
        {
            ushort crc = 0;
            for (int i = 0; i < length; i++)
            {
                crc = reflected
                    ? (ushort)((crc >> 8) ^ table[(byte)(crc ^ bytes[i])])
                    : (ushort)((crc << 8) ^ table[(byte)((crc >> 8) ^ bytes[i])]);
            }
            return crc;
        }
    }
}
