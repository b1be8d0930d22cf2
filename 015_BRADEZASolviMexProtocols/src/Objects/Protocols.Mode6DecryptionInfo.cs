namespace BRADEZA.SolviMex.Protocols.Objects
{
    using System.Collections.Generic;

    /// <summary>
    /// Class to hold decrption  informations for Mode6 encryption system
    /// </summary>
    public class Mode6DecryptionInfo : DecryptionInfoObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Mode6DecryptionInfo"/> class.
        /// </summary>
        public Mode6DecryptionInfo() =>
            this.RoundInfo = new List<AesEcbInfo>();

        /// <summary>
        /// Gets the round info.
        /// </summary>
        /// <value>The round info.</value>
        public List<AesEcbInfo> RoundInfo { get; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public byte[] Data { get; internal set; }

        /// <summary>
        /// Gets the M bus CRC.
        /// </summary>
        /// <value>The M bus CRC.</value>
        public ushort MBusCRC { get; internal set; }
    }
}
