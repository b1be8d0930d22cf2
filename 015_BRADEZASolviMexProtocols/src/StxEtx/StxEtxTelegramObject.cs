using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.StxEtx
{
    public partial class StxEtxTelegramObject : ITelegram
    {
        /// <summary>
        /// InterpretedData starts empty, so callers can read it without a null check.
        /// </summary>
        public StxEtxTelegramObject()
        {
            InterpretedData = new Dictionary<string, object>();
        }

        public byte[] Data { get; set; }
        public byte[] Raw { get; set; }
        /// <summary>
        /// Holds the final byte of the received buffer.
        /// </summary>
        public byte Footer { get; set; }
        public byte Header { get; set; }
        public Dictionary<string, object> InterpretedData { get; set; }
    }
}
