namespace BRADEZA.SolviMex.Protocols.Objects
{
    /// <summary>
    /// Helperclass for AESECB  cryptional information
    /// </summary>
    public class AesEcbInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AesEcbInfo" /> class.
        /// </summary>
        public AesEcbInfo()
        {
            // Arrays start empty rather than null, so their Length can be read before any round
            // fills them. Round stays zero in both constructors.
            this.XorDecrypt = new byte[0];
            this.AesEncrypt = new byte[0];
            this.InitVector = new byte[0];
            this.RawData = new byte[0];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AesEcbInfo" /> class.
        /// </summary>
        /// <param name="aes">The aes encrypted data.</param>
        /// <param name="init">The initialization vector.</param>
        /// <param name="raw">The raw data.</param>
        /// <param name="xor">The xor.</param>
        public AesEcbInfo(byte[] aes, byte[] init, byte[] raw, byte[] xor)
        {
            // The arrays are stored by reference, and a null argument stays null. Callers must
            // pass the arguments in the order aes, init, raw, xor, which is not the order assigned
            // here.
            this.XorDecrypt = xor;
            this.AesEncrypt = aes;
            this.InitVector = init;
            this.RawData = raw;
        }

        /// <summary>
        /// Gets the round.
        /// </summary>
        /// <value>The round.</value>
        public int Round { get; internal set; }

        /// <summary>
        /// Gets the xor decrypted data.
        /// </summary>
        /// <value>The xor decrypted data.</value>
        public byte[] XorDecrypt { get; internal set; }

        /// <summary>
        /// Gets the aes encrypted data.
        /// </summary>
        /// <value>The aes encrypted data.</value>
        public byte[] AesEncrypt { get; internal set; }

        /// <summary>
        /// Gets the initialize vector.
        /// </summary>
        /// <value>The initialize vector.</value>
        public byte[] InitVector { get; internal set; }

        /// <summary>
        /// Gets the raw data.
        /// </summary>
        /// <value>The raw data.</value>
        public byte[] RawData { get; internal set; }
    }
}
