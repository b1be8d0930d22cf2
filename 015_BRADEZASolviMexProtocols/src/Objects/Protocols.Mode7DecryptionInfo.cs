namespace BRADEZA.SolviMex.Protocols.Objects
{
    /// <summary>
    /// Class to hold decrption  informations for Mode7 encryption system
    /// </summary>
    public class Mode7DecryptionInfo : DecryptionInfoObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Mode7DecryptionInfo"/> class.
        /// </summary>
        public Mode7DecryptionInfo()
        {
            // All nine arrays start empty rather than null, so they can be measured or printed
            // before decryption sets them. The inherited EncryptedData, DecryptedData, UsedKey and
            // InitializationVector are not set here and remain null until assigned.
            this.CRCMAC = new byte[0];
            this.MAC = new byte[0];
            this.MACSessionKey = new byte[0];
            this.MasterKey = new byte[0];
            this.SessionKey = new byte[0];
            this.SubkeyMAC = new byte[0];
            this.SubkeyENC = new byte[0];
            this.ValuesMAC = new byte[0];
            this.CRCBytes = new byte[0];
        }

        /// <summary>
        /// Gets the crc mac.
        /// </summary>
        /// <value>The crc mac.</value>
        public byte[] CRCMAC { get; internal set; }

        /// <summary>
        /// Gets the mac.
        /// </summary>
        /// <value>The mac.</value>
        public byte[] MAC { get; internal set; }

        /// <summary>
        /// Gets the mac session key.
        /// </summary>
        /// <value>The mac session key.</value>
        public byte[] MACSessionKey { get; internal set; }

        /// <summary>
        /// Gets the master key.
        /// </summary>
        /// <value>The master key.</value>
        public byte[] MasterKey { get; internal set; }

        /// <summary>
        /// Gets the session key.
        /// </summary>
        /// <value>The session key.</value>
        public byte[] SessionKey { get; internal set; }

        /// <summary>
        /// Gets the crc bytes.
        /// </summary>
        /// <value>The crc bytes.</value>
        public byte[] CRCBytes { get; internal set; }

        /// <summary>
        /// Gets the sub key enc.
        /// </summary>
        /// <value>The sub key enc.</value>
        public byte[] SubkeyENC { get; internal set; }

        /// <summary>
        /// Gets the sub key mac.
        /// </summary>
        /// <value>The sub key mac.</value>
        public byte[] SubkeyMAC { get; internal set; }

        /// <summary>
        /// Gets the values mac.
        /// </summary>
        /// <value>The values mac.</value>
        public byte[] ValuesMAC { get; internal set; }
    }
}
