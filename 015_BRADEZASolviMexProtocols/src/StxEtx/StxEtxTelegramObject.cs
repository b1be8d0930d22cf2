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
        /// <summary>
        /// The received bytes, kept as the telegram's RawData that the viewers show.
        /// </summary>
        public byte[] Raw { get => RawData; set => RawData = value; }
        /// <summary>
        /// Holds the final byte of the received buffer.
        /// </summary>
        public byte Footer { get; set; }
        public byte Header { get; set; }
        public Dictionary<string, object> InterpretedData { get; set; }
    }
}
