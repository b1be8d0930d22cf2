/*
 * Wraps a payload in an STX/ETX frame of STX, payload, an optional checksum byte, ETX and an
 * optional second end byte, with the buffer sized exactly before it is filled.
 */
namespace BRADEZA.SolviMex.Protocols.StxEtx
{
    public class StxEtxCommandBuilder
    {
        public byte[] BuildCommand(byte[] toSend, bool checksum = false, bool ext2 = false)
        {
            var capacity = toSend.Length;

            // Two bytes are always added for STX and ETX, so with both options a 3-byte payload
            // becomes a 7-byte frame.
            capacity += 2;

            if (checksum)
            {
                capacity++;
            }

            if (ext2)
            {
                capacity++;

            }

            var outBuffer = new byte[capacity];

            var outCount = 0;

            // Add start and end bits (Stx, [Data], Checksum, Etx, Etx2)

            // Add Stx

            outBuffer[outCount++] = StxEtxConstants.Stx;

            // Add Data

            for (var i = 0; i < toSend.Length; i++)
            {
                outBuffer[i + outCount] = toSend[i];
            }

            outCount += toSend.Length;

            // Add Checksum

            if (checksum)
            {
                // The checksum is computed over the partly filled buffer, which here holds STX and
                // the payload, with the later slots still zero.
                outBuffer[outCount++] = (byte)LibraryFunctions.CalculateChecksum(outBuffer, 0);
            }

            // Add Etx

            outBuffer[outCount++] = StxEtxConstants.Etx;

            // Add Etx2

            if (ext2)
            {
                outBuffer[outCount] = StxEtxConstants.Etx2;
            }

            return outBuffer;
        }
    }
}
