using System.IO;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols.StxEtx
{
    public partial class StxEtxInterpreter
    {
        /// <summary>
        /// The data are one frame.
        /// </summary>
        public byte[][] GetTelegramData(byte[] data)
        {
            return new[] { data };
        }

        /// <summary>
        /// Interprets the frame of a file (<paramref name="isPath"/>) or of hex text.
        /// </summary>
        public ITelegram InterpreteData(string path, bool syncronize = false, bool normalized = false, bool isPath = false)
        {
            return InterpreteData(isPath ? File.ReadAllBytes(path) : path.HexToBytes(), syncronize, normalized);
        }
    }
}
