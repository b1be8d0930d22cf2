using System;

namespace BRADEZA.SolviMex.Extensions
{
    /// <summary>
    /// Both is Front and Back combined (1 | 2 = 3), so Both tests true for either flag.
    /// </summary>
    [Flags]
    public enum TrimDirection
    {
        None = 0,
        Front = 1,
        Back = 2,
        Both = 3
    }

    public enum PaddingDirections
    {
        Before,
        After
    }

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
        Ccitt = 0x1021
    }
}
