/*
 * Byte values for the frame delimiters, the acknowledgement, and the WZ request, response and set
 * markers.
 */
namespace BRADEZA.SolviMex.Protocols.StxEtx
{
    internal class StxEtxConstants
    {
        // Constants

        internal const byte Etx = 0x03;
        internal const byte Etx2 = 0x16;
        internal const byte Stx = 0x02;
        internal const byte Acknowledge = 0x06;
        internal const byte WzRequest = 0x00;
        internal const byte WzResponse = 0x80;
        internal const byte WzSet = 0x40;
    }
}
