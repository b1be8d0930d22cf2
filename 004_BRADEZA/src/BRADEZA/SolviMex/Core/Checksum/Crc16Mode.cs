namespace BRADEZA.SolviMex.Core.Checksum
{
    /// <summary>
    /// Crc-16をサポートする演算定数
    /// 計算方法によってそれぞれ値が変わる
    /// </summary>
    public enum Crc16Mode : ushort
    {
        /// <summary>
        /// ModBus規格の計算方法で使用される演算定数
        /// 
        /// ビット演算には 0x8005 が使用される
        /// </summary>
        Standard = 0xA001,
        /// <summary>
        /// CCITT-Kermit用の計算方法で使用される演算定数
        /// 
        /// ビット演算には 0x8408 が使用される
        /// </summary>
        CcittKermit = 0x8408,
        /// <summary>
        /// CCITT用の計算方法で使用される演算定数
        /// 
        /// ビット演算には 0x1021 が使用される
        /// </summary>
        Ccitt = 0x1021,
        /// <summary>
        /// CRC-16/IBM, the same calculation as <see cref="Standard"/> (IC_G2 command telegrams)
        /// </summary>
        Ibm = Standard,
        /// <summary>
        /// CRC-16/ARC, the same calculation as <see cref="Standard"/> (IC_G2 replies)
        /// </summary>
        Arc = Standard
    }
}
