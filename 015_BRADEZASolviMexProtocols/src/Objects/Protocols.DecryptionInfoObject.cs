namespace BRADEZA.SolviMex.Protocols.Objects
{
    /// <summary>
    /// Class to hold decription informations
    /// </summary>
    public class DecryptionInfoObject
    {
        /// <summary>
        /// Gets the encrypted data.
        /// </summary>
        /// <value>The encrypted data.</value>
        public byte[] EncryptedData { get; set; }

        /// <summary>
        /// Gets the decrypted data.
        /// </summary>
        /// <value>The decrypted data.</value>
        public byte[] DecryptedData { get; set; }

        /// <summary>
        /// Gets the used key. Depending on current used algorith, this could be the used master or session key.
        /// </summary>
        /// <value>The used key.</value>
        public byte[] UsedKey { get; set; }

        /// <summary>
        /// Gets the initialization vector.
        /// </summary>
        /// <value>The initialization vector.</value>
        public byte[] InitializationVector { get; set; }
    }
}
